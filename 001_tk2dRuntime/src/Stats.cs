/*
 * Refreshes the HUD on each UpdateHUD event: it stores the weapon, toggles the burning, slowed and
 * dissolving icons from the entity's effects, rebuilds the weapon line, and shows health as a
 * whole number whose colour shifts from default to hurt. The handler is added in Awake and removed
 * in OnDestroy, so updates also arrive while the object is disabled. Awake also records clip1's
 * starting colour as the empty-clip colour that every update resets the clips to. StatsWeaponLine
 * groups the weapon panel's widgets.
 */
using System;
using System.Text;
using static DarkMatterEnums;
using UnityEngine;

public class Stats : MonoBehaviour
{
    private void Awake()
    {
        events_manager.UpdateHUD += UpdateHUD;
        // Captured before any update recolours clip1.
        weaponline.EmptyClipColour = weaponline.clip1.color;
    }
    public tk2dTextMesh healthDisplay;
	public Color healthDefaultColor;
	public Color healthMaxHurtColor;

    public tk2dSprite fire_effect;
    public tk2dSprite ice_effect;
    public tk2dSprite acide_effect;
    
    public StatsWeaponLine weaponline;
    private Weapon currentWeapon;


    private void OnEnable()
    {
        // The icons stay hidden until the next UpdateHUD sets them from the entity's effects.
        fire_effect.renderer.enabled = false;
        ice_effect.renderer.enabled = false;
        acide_effect.renderer.enabled = false;
    }
    
    private void OnDestroy()
    {
        events_manager.UpdateHUD -= UpdateHUD;
    }

    private Color LerpColor(Color a, Color b, float percentage)
    {
        return new Color(Mathf.Lerp(a.r, b.r, percentage),
                         Mathf.Lerp(a.g, b.g, percentage),
                         Mathf.Lerp(a.b, b.b, percentage),
                         Mathf.Lerp(a.a, b.a, percentage));
    }

    /// <summary>
    /// Maps val linearly from the range [A, B] to [C, D]: with A = 50, B = 25, C = 0, D = 1 and val
    /// = 40, the result is (40 - 50) / (25 - 50) = 0.4. When A equals B, it returns D or C instead
    /// of dividing by zero.
    /// </summary>
    private float RemapVal(float val, float A, float B, float C, float D)
    {
        if (A == B)
            return val >= B ? D : C;
        return C + (D - C) * (val - A) / (B - A);
    }

    private void UpdateHUD(Inventory inventory, Weapon weapon, DamageableEntity health, bool reloading)
    {
        currentWeapon = weapon;

        processEffects(StatusEffect.Burning, fire_effect, health);
        processEffects(StatusEffect.Slowed, ice_effect, health);
        processEffects(StatusEffect.Dissolving, acide_effect, health);
        processWeaponLine();
        
        // Negative health is shown as 0; fractions are floored.
        var thehealth = Mathf.FloorToInt(Mathf.Clamp(health.Health, 0, Mathf.Infinity));
        healthDisplay.text = thehealth.ToString();
		
		int maxHealth = Mathf.RoundToInt(health.MaxHealth);
		// The thresholds use integer division: for max 100 they are 50 and 25, and health 40 falls
		// between them, giving t = 0.4 toward the hurt colour.
		if(thehealth >= maxHealth/2)
		{
			healthDisplay.color = healthDefaultColor;
		}
		else if(thehealth <= maxHealth/4)
		{
			healthDisplay.color = healthMaxHurtColor;
		}
		else
		{
            float t = RemapVal(thehealth, maxHealth/2f, maxHealth/4f, 0, 1);
			healthDisplay.color = LerpColor(healthDefaultColor, healthMaxHurtColor, t);
		}
        healthDisplay.Commit();
    }

    private void processEffects(StatusEffect thisStatus, tk2dSprite thisIcon, DamageableEntity thisHealth)
    {
        if (thisHealth.HasEffect(thisStatus))
        {
            thisIcon.renderer.enabled = true;
        }
        else
        {
            thisIcon.renderer.enabled = false;
        }
    }

    private void processWeaponLine()
    {
        Weapon theWeapon = currentWeapon;

        // Handgun weapons show the infinity icon instead of clips. A null weapon falls to the
        // else branch, but its panel is hidden below.
        if (theWeapon != null && theWeapon.Type == Weapons.Handgun) 
        {
            weaponline.infinity.renderer.enabled = true;
            weaponline.ammotype_icon.renderer.enabled = false;
            weaponline.clip1.renderer.enabled  =  false;
            weaponline.clip2.renderer.enabled  =  false;
            weaponline.clip3.renderer.enabled  =  false;
        }
        else
        {
            weaponline.infinity.renderer.enabled = false;
            weaponline.ammotype_icon.renderer.enabled = true;
            weaponline.clip1.renderer.enabled  =  true;
            weaponline.clip2.renderer.enabled  =  true;
            weaponline.clip3.renderer.enabled  =  true;
        }

        //default clips as empty
        changeClipColour(weaponline.clip1,weaponline.EmptyClipColour);
        changeClipColour(weaponline.clip2,weaponline.EmptyClipColour);
        changeClipColour(weaponline.clip3,weaponline.EmptyClipColour);
        
        
        if (theWeapon == null)
        {
            // With no weapon, both texts are cleared and the panel is hidden; the clips were
            // already reset to empty above.
            utils.setTextMeshText(weaponline.CurrentAmmo, string.Empty);
            utils.setTextMeshText(weaponline.AmmoLine," ");
            weaponline.ThePanel.SetActive(false);
            return;
        }
        else if (theWeapon.Type == Weapons.Handgun)
        {
            // Handguns show the fixed "#StandardRounds" line instead of the one built by
            // GetAmmoLine.
            processAmmoType("#StandardRounds");
            weaponline.CurrentAmmo.SetTextAndCommit(string.Format("{0}/{1}",theWeapon.BulletsRemainingInClip.ToString(),theWeapon.ClipSize.ToString()));
            weaponline.ThePanel.SetActive(true);
        }
        else
        {
            if(weaponline.ThePanel.activeSelf == false)
                weaponline.ThePanel.SetActive(true);
            // GetAmmoLine also sets ammotype_icon's sprite as a side effect.
            weaponline.AmmoLine.SetTextFuncAndCommit(GetAmmoLine);
            weaponline.CurrentAmmo.SetTextAndCommit(string.Format("{0}/{1}",theWeapon.BulletsRemainingInClip.ToString(),theWeapon.ClipSize.ToString()));

            float clipQuantity = 0;
            if (theWeapon.ClipSize > 0)
            {
                // The number of clips held: 25 loaded with a clip size of 10 gives 2.5, so all
                // three clips turn white; exactly 10 gives 1.0, so only clip1 does. A clip size of
                // 0 leaves all three empty.
                clipQuantity = ((float)theWeapon.LoadedAmmo.Quantity/(float)theWeapon.ClipSize);
            }
            
            //colour clips
            if (clipQuantity > 2f)
            {
                changeClipColour(weaponline.clip3, Color.white);
            }
            if (clipQuantity > 1f)
            {
                changeClipColour(weaponline.clip2, Color.white);
            }

            if (clipQuantity > 0)
            {
                changeClipColour(weaponline.clip1, Color.white);
            }
        }
    }

    private string GetAmmoLine()
    {
        if(currentWeapon == null)
            return string.Empty;

        // Builds the effect word, a space, and the type word. An unlisted effect contributes " ";
        // an unlisted type adds nothing and leaves the icon unchanged. ammotype_ids needs at least
        // five entries, in the order Round, Shell, Grenade, Rocket, EnergyPack.
        Ammo bullet = currentWeapon.LoadedAmmo;
        var sb = new StringBuilder();
        switch (bullet.Effect)
        {
            case AmmoEffects.Standard:
                sb.Append(localization.GetPhrase("#Standard"));
                break;
            case AmmoEffects.Energy:
                sb.Append(localization.GetPhrase("#EMP"));
                break;
            case AmmoEffects.Acid:
                sb.Append(localization.GetPhrase("#Toxic"));
                break;
            case AmmoEffects.Fire:
                sb.Append(localization.GetPhrase("#Fire"));
                break;
            case AmmoEffects.Ice:
                sb.Append(localization.GetPhrase("#Cryo"));
                break;
            default:
                sb.Append(" ");
                break;
        }

        switch (bullet.Type)
        {
            case AmmoTypes.Round:
                sb.AppendFormat(" {0}", localization.GetPhrase("#Rounds"));
                weaponline.ammotype_icon.spriteId = weaponline.ammotype_ids[0];
                break;
            case AmmoTypes.Shell:
                sb.AppendFormat(" {0}", localization.GetPhrase("#Shells"));
                weaponline.ammotype_icon.spriteId = weaponline.ammotype_ids[1];
                break;
            case AmmoTypes.Grenade:
                sb.AppendFormat(" {0}",localization.GetPhrase("#Grenades"));
                weaponline.ammotype_icon.spriteId = weaponline.ammotype_ids[2];
                break;
            case AmmoTypes.Rocket:
                sb.AppendFormat(" {0}",localization.GetPhrase("#Rockets"));
                weaponline.ammotype_icon.spriteId = weaponline.ammotype_ids[3];
                break;
            case AmmoTypes.EnergyPack:
                sb.AppendFormat(" {0}",localization.GetPhrase("#Packs"));
                weaponline.ammotype_icon.spriteId = weaponline.ammotype_ids[4];
                break;
        }
        
        return sb.ToString();
    }

    void processAmmoType(string theLine)
    {
        utils.setTextMeshText(weaponline.AmmoLine, theLine);
    }

    public void changeClipColour(tk2dSprite spr, Color col)
    {
        spr.color = col;
    }
}

/// <summary>
/// Serializable so the panel's widgets can be set as one group on the Stats component.
/// </summary>
[Serializable]
public class StatsWeaponLine
{
    public GameObject ThePanel;
    public tk2dTextMesh AmmoLine;
    public tk2dTextMesh CurrentAmmo;
    public tk2dSprite clip1;
    public tk2dSprite clip2;
    public tk2dSprite clip3;
    public Color EmptyClipColour;
    public tk2dSprite ammotype_icon;
    public int[] ammotype_ids;
    public tk2dSprite infinity;
}
