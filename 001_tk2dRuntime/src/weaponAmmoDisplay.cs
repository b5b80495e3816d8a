/*
 * Shows a weapon's loaded ammo type and clip fill by shifting the texture offset of the second
 * material. It listens to UpdateHUD and WeaponEquipped and reacts only when the event's weapon
 * mesh is this object's transform. The texture row is chosen by ammo type, and the horizontal
 * offset slides the strip by the fraction of the clip left.
 */
using UnityEngine;

public class weaponAmmoDisplay : MonoBehaviour {

    private Vector2 startingOffset;

    /// <summary>
    /// Declaration order is the texture row index, from noammo at 0 through standard at 5.
    /// </summary>
    public enum ammotypes
    {
        noammo,
        fire,
        ice,
        emp,
        acid,
        standard
    }

    /// <summary>
    /// Display and texture sizes whose ratios give the texture offsets.
    /// </summary>
    [System.Serializable]
    public class ammoTextureStats
    {
        public float displayWidth;
        public float displayHeight;
        public float verticalSpacing;

        public float textureWidth;
        public float textureHeight;
    }

    public ammoTextureStats texStats;

    public ammotypes currentAmmo;

    void OnEnable() 
    {
        events_manager.UpdateHUD += events_manager_UpdateHUD;
        events_manager.WeaponEquipped += WeaponEquipped;
    }

    /// <summary>
    /// Equipping shows the current clip state with the reload flag off.
    /// </summary>
    private void WeaponEquipped(Weapon weapon)
    {
        if (weapon != null)
        {
            if (weapon.Model.weapon_mesh.transform == transform)
            {
                processWeapon(weapon, false);
            }
        }
    }

    void OnDisable() 
    {
        events_manager.UpdateHUD -= events_manager_UpdateHUD;
        events_manager.WeaponEquipped -= WeaponEquipped;
    }

    void events_manager_UpdateHUD(Inventory inventory, Weapon weapon, DamageableEntity health, bool reloading)
    {
        if (weapon != null)
        {
            if (weapon.Model.weapon_mesh.transform == transform)
            {
                processWeapon(weapon, reloading);
            }
        }
	}

    /// <summary>
    /// Reloading or an empty clip shows the noammo row; otherwise the loaded type's row is shown
    /// with the clip fill ratio.
    /// </summary>
    public void processWeapon(Weapon weap, bool reload)
    {
        ammotypes theseAmmo = translateAmmoType(weap);

        if (reload)
        {
            setCurrentAmmo(ammotypes.noammo);
        }
        else if (weap.BulletsRemainingInClip > 0)
		{
            float val = 1;
            // With a zero ClipSize the ratio stays at 1, so there is no division by zero.
            if (weap.ClipSize > 0)
            {
                float toBulletsRemaining = weap.BulletsRemainingInClip;
                float toClipSize = weap.ClipSize;

                val = (toBulletsRemaining / toClipSize);
            }

            setCurrentAmmo(theseAmmo, val);
		}
		else
        {
            setCurrentAmmo(ammotypes.noammo);
		}
    }

    public void setCurrentAmmo(ammotypes thisOne)
    {
        currentAmmo = thisOne;

        renderer.materials[1].SetTextureOffset("_diffuseTexture", calculateOffset(thisOne));
    }

    public void setCurrentAmmo(ammotypes thisOne, float theRatio)
    {
        currentAmmo = thisOne;

        renderer.materials[1].SetTextureOffset("_diffuseTexture", calculateOffset(thisOne, theRatio));
    }

    public Vector2 calculateOffset(ammotypes thisType)
    {
        // Row offset is the index times (row height plus spacing) over the texture height, e.g.
        // fire (1) with height 32, spacing 8 and texture 256 gives 40/256 = 0.15625.
        Vector2 offset = new Vector2(0, (((int)thisType * texStats.displayHeight) + ((int)thisType * texStats.verticalSpacing))/texStats.textureHeight);

        return offset;
    }

    public Vector2 calculateOffset(ammotypes thisType, float theRatio)
    {
        // The horizontal shift is -(displayWidth/textureWidth) times (1 - ratio), e.g. a width of
        // 64 on a 256 texture at half a clip gives -0.125, and a full clip gives 0.
        Vector2 offset = new Vector2(-((texStats.displayWidth / texStats.textureWidth) - ((theRatio * texStats.displayWidth) / texStats.textureWidth)), (((int)thisType * texStats.displayHeight) + ((int)thisType * texStats.verticalSpacing)) / texStats.textureHeight);

        return offset;
    }

    public ammotypes translateAmmoType(Weapon weapz)
    {
        // Reads LoadedAmmo; Energy shows as the emp row, and any effect not listed falls through
        // to noammo.
        switch(weapz.LoadedAmmo.Effect)
        {
            case DarkMatterEnums.AmmoEffects.Standard:
                return ammotypes.standard;
            case DarkMatterEnums.AmmoEffects.Fire:
                return ammotypes.fire;
            case DarkMatterEnums.AmmoEffects.Ice:
                return ammotypes.ice;
            case DarkMatterEnums.AmmoEffects.Energy:
                return ammotypes.emp;
            case DarkMatterEnums.AmmoEffects.Acid:
                return ammotypes.acid;
        }
        return ammotypes.noammo;
    }
}
