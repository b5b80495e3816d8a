/*
 * Shows three health dots under the cursor for enemies and breakables, and chooses the crosshair
 * or shield cursor from the target's first damageable part and the player's weapon. Mouse calls
 * UpdateFromDMObject from UpdateCursor each pass; a true result means the cursor was set here, and
 * Mouse skips its own object-based choices. SetHealth turns the health ratio into six half-dot
 * steps spread over three sprites. This component toggles its GameObject's active state, while
 * Mouse toggles the sprite renderers through SetChildRenderersState and moves the widget, undoing
 * the move through ResetPosition.
 */
using UnityEngine;
using System.Linq;

public class MouseHealth : MonoBehaviour
{
    /// <summary>
    /// Sized by HealthDot.Count, which is 3; SetHealth indexes entries 0 to 2, and all sprite ids
    /// are looked up through entry 0, so the three must share a sprite collection.
    /// </summary>
    public tk2dSprite[] OurSprites = new tk2dSprite[(int)HealthDot.Count];
    /// <summary>
    /// Sprite ids indexed by HealthDot, filled once in Awake.
    /// </summary>
    int[] DotSprites = new int[(int)HealthDot.Count];
    Player thePlayer;
    /// <summary>
    /// Position captured in Awake; ResetPosition and OriginalPos both use it.
    /// </summary>
    Vector3 localPosBackup;

    /// <summary>
    /// Count is the number of states and sizes both arrays; it is not a dot state.
    /// </summary>
    enum HealthDot
    {
        Empty = 0,
        Full,
        Half,
        Count
    }

    // Awake
    void Awake()
    {
        // Get sprite ids.
        DotSprites[(int)HealthDot.Empty]    = OurSprites[0].GetSpriteIdByName("img_mouse_healthdot_empty");
        // Ids are looked up once by name and reused by every SetHealth call.
        DotSprites[(int)HealthDot.Full]     = OurSprites[0].GetSpriteIdByName("img_mouse_healthdot_full");
        DotSprites[(int)HealthDot.Half]     = OurSprites[0].GetSpriteIdByName("img_mouse_healthdot_half");

        // Backup local position.
        localPosBackup = transform.localPosition;
    }

	// Use this for initialization
	void Start () 
	{
        // Get player.
		GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
		
        // The tagged player may not exist yet at Start; OnPlayerStarting fills in thePlayer later.
        // The widget starts inactive until a valid target arrives.
        if (player != null)
		{
            thePlayer = player.GetComponent<Player>();
		}

        // Receive events.
        events_manager.onPlayerStarting += OnPlayerStarting;

        // Disable.
		gameObject.SetActive(false);
	}
	
	// OnDestroy
	void OnDestroy()
    {
        // Stop receiving events.
        events_manager.onPlayerStarting -= OnPlayerStarting;
    }

    // OnPlayerStarting
    void OnPlayerStarting(GameObject player)
    {
        thePlayer = player.GetComponent<Player>();
    }

    // Update state from DMObject.
    public bool UpdateFromDMObject(DMObjectAccess obj, ref MouseCursors cursor)
    {
        // Returns false and hides the widget when there is no player, no target, or a target that
        // is neither an enemy nor a breakable, which lets Mouse's other cursor logic run.
        if (thePlayer == null || obj == null || (!obj.IsEnemy && obj.ToolTipType != AccessType.Breakable))
        {
            gameObject.SetActive(false);
            return false;
        }

        DamageableEntity objEntity = obj.transform.GetComponent<DamageableEntity>();
        // Enemies or breakables without a DamageableEntity are treated like any other object.
        if (objEntity == null)
        {
            gameObject.SetActive(false);
            return false;
        }

        // Activate and update lots.
        gameObject.SetActive(true);
        SetHealth(objEntity.Health, objEntity.MaxHealth);
        // Crosshair is the default; the part and weapon checks below may replace it.
        cursor = MouseCursors.EnemyCrosshair;

        // Check parts
        if (objEntity == null || objEntity.Parts.Length == 0)
        {
            // Entities with no parts keep the crosshair, with the health dots shown.
            return true;
        }

        // Only the first part is used.
        DamageablePart damagablePart = objEntity.Parts[0];

        // Explosives only check?
        Weapon playerWeapon = thePlayer.EquippedWeapon;
        // Explosive-only parts show the white warning when a grenade or rocket launcher is
        // equipped, and red for any other weapon or none.
        if (damagablePart.ResistanceSettings.ExplosiveOnly)
        {
            if (playerWeapon != null)
            {
                if (playerWeapon.Type == DarkMatterEnums.Weapons.Grenadelauncher ||
                    playerWeapon.Type == DarkMatterEnums.Weapons.Rocketlauncher)
                {
                    // Player has rocket or grenade launcher - render empty shield and blink twice.
                    cursor = MouseCursors.ExplosivesRequiredWhite;
                }
                else
                {
                    // Player have some other weapon (not explosives) and requires explosives - render blinking red shield.
                    cursor = MouseCursors.ExplosivesRequiredRed;
                }
            }
            else
            {
                // No weapon and requires explosives - render blinking red shield.
                cursor = MouseCursors.ExplosivesRequiredRed;
            }
        }
        else
        {
            // Check player weapon 
            if(playerWeapon == null)
            {
                // With no weapon, a part that is not explosive-only shows the plain shield.
                cursor = MouseCursors.EnemyShield;
            }
            else
            {
                // Check weapon loaded ammo.
                if(obj.IsEnemy)
                {
                    // Only enemies are checked against loaded ammo; breakables with a weapon
                    // equipped keep the crosshair.
                    switch(playerWeapon.LoadedAmmo.Effect)
                    {
                        case DarkMatterEnums.AmmoEffects.Standard:
                            // A resistance below 1 for the loaded ammo effect shows the shield;
                            // for example, fire ammo against a fire resistance of 0.5 gives
                            // EnemyShield. Effects not listed leave the crosshair.
                            if(damagablePart.Resistances.StandardDirectResistance < 1f)
                            {
                                cursor = MouseCursors.EnemyShield;
                            }
                            break;
                        case DarkMatterEnums.AmmoEffects.Fire:
                            if (damagablePart.Resistances.FireDirectResistance < 1f)
                            {
                                cursor = MouseCursors.EnemyShield;
                            }
                            break;
                        case DarkMatterEnums.AmmoEffects.Ice:
                            if (damagablePart.Resistances.IceDirectResistance < 1f)
                            {
                                cursor = MouseCursors.EnemyShield;
                            }
                            break;
                        case DarkMatterEnums.AmmoEffects.Acid:
                            if (damagablePart.Resistances.AcidDirectResistance < 1f)
                            {
                                cursor = MouseCursors.EnemyShield;
                            }
                            break;
                        case DarkMatterEnums.AmmoEffects.Energy:
                            if (damagablePart.Resistances.EnergyDirectResistance < 1f)
                            {
                                cursor = MouseCursors.EnemyShield;
                            }
                            break;
                    }

                    // If the cursor is still at the default state, show the white shield when any
                    // of the direct resistances is below 1.
                    if (cursor == MouseCursors.EnemyCrosshair)
                    {
                        // If the loaded ammo is not resisted but some other effect is, the white
                        // shield shows instead.
                        if (damagablePart.Resistances.StandardDirectResistance < 1f
                            || damagablePart.Resistances.FireDirectResistance < 1f 
                            || damagablePart.Resistances.IceDirectResistance < 1f 
                            || damagablePart.Resistances.AcidDirectResistance < 1f
                            || damagablePart.Resistances.EnergyDirectResistance < 1f)
                        {
                            cursor = MouseCursors.EnemyShieldWhite;
                        }
                    }
                }
            }
        }

        return true;
    }

    // Set health
    private void SetHealth(float hp, float maxhp)
    {
        // Zero or negative health empties all three dots before any ratio is computed.
        if(hp <= 0)
        {
            OurSprites[0].spriteId = DotSprites[(int)HealthDot.Empty];
            OurSprites[1].spriteId = DotSprites[(int)HealthDot.Empty];
            OurSprites[2].spriteId = DotSprites[(int)HealthDot.Empty];

            return;
        }

        // 16%, 1 out of 6 or less.
        if(hp / maxhp <= 0.166f)
        {
            // A ratio at or below 0.166 shows one half dot; for example, 15 of 100 HP gives half,
            // empty, empty.
            OurSprites[0].spriteId = DotSprites[(int)HealthDot.Half];
            OurSprites[1].spriteId = DotSprites[(int)HealthDot.Empty];
            OurSprites[2].spriteId = DotSprites[(int)HealthDot.Empty];
        }
        else
        {
            // 33.33% two out of 6.
            if (hp / maxhp <= 0.333f)
            {
                OurSprites[0].spriteId = DotSprites[(int)HealthDot.Full];
                OurSprites[1].spriteId = DotSprites[(int)HealthDot.Empty];
                OurSprites[2].spriteId = DotSprites[(int)HealthDot.Empty];
            }
            else 
            {
                // 50% three out six.
                if (hp / maxhp <= 0.5f)
                {
                    // For example, 40 of 100 HP is 0.4, above 0.333 and at or below 0.5, so the
                    // dots are full, half, empty.
                    OurSprites[0].spriteId = DotSprites[(int)HealthDot.Full];
                    OurSprites[1].spriteId = DotSprites[(int)HealthDot.Half];
                    OurSprites[2].spriteId = DotSprites[(int)HealthDot.Empty];
                }
                else 
                {
                    // 66.65% four out of six.
                    if (hp / maxhp <= 0.666f)
                    {
                        OurSprites[0].spriteId = DotSprites[(int)HealthDot.Full];
                        OurSprites[1].spriteId = DotSprites[(int)HealthDot.Full];
                        OurSprites[2].spriteId = DotSprites[(int)HealthDot.Empty];
                    }
                    else
                    {
                        // 83.32 5 out of six.
                        if (hp / maxhp <= 0.833f)
                        {
                            OurSprites[0].spriteId = DotSprites[(int)HealthDot.Full];
                            OurSprites[1].spriteId = DotSprites[(int)HealthDot.Full];
                            OurSprites[2].spriteId = DotSprites[(int)HealthDot.Half];
                        }
                        else 
                        {
                            // 100% six out of six.
                            OurSprites[0].spriteId = DotSprites[(int)HealthDot.Full];
                            // Anything above 0.833 fills all three dots; a positive hp with maxhp
                            // 0 divides to infinity and also lands here.
                            OurSprites[1].spriteId = DotSprites[(int)HealthDot.Full];
                            OurSprites[2].spriteId = DotSprites[(int)HealthDot.Full];
                        }
                    }
                }
            }
        }
    }

    // SetChildRenderersState
    public void SetChildRenderersState(bool newState)
    {
        // Show and hide the 3 sprites.
        OurSprites.ToList().ForEach(x => x.renderer.enabled = newState);
    }

    // ResetPosition
    public void ResetPosition()
    {
        // Undoes the per-frame placement that Mouse.processUpdate applies under scene targets.
        transform.localPosition = localPosBackup;
    }

    /// <summary>
    /// The same Awake position that ResetPosition restores.
    /// </summary>
    public Vector3 OriginalPos
    {
        get
        {
            return localPosBackup;
        }
    }
}
