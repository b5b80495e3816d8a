/*
 * Supports the inventory's weapons tab. Weapon icons switch between three sprites according to
 * their state. Clicking the tab hides every weapon page, then asks the tab group to show the page
 * for the equipped weapon.
 */
using UnityEngine;

public class InventoryWeaponIcon : MonoBehaviour
{
    public Weapon weapon { get; set;}
    public tk2dSprite AcquiredSprite;
    public tk2dSprite EmptySprite;
    public tk2dSprite SelectedSprite;

    /// <summary>
    /// Exactly one of the three renderers is left on for each listed state; any other state value
    /// leaves them unchanged.
    /// </summary>
    public void SetState(WeaponIconState state)
    {
        switch (state) {
        case WeaponIconState.Acquired:
            AcquiredSprite.renderer.enabled = true;
            EmptySprite.renderer.enabled = false;
            SelectedSprite.renderer.enabled = false;
            break;
        case WeaponIconState.Empty:
            AcquiredSprite.renderer.enabled = false;
            EmptySprite.renderer.enabled = true;        
            SelectedSprite.renderer.enabled = false;
            break;
        case WeaponIconState.Selected:
            AcquiredSprite.renderer.enabled = false;
            EmptySprite.renderer.enabled = false;
            SelectedSprite.renderer.enabled = true;
            break;
        }
    }
}

public class ClickInventoryWeaponsTabAction : DMObjectAction
{
    private Tab tab;

    private void Start()
    {
        this.tab = GetComponent<Tab>();
    }

    public override void activateThis(bool beenHit)
    {
        tab.TabClicked();

        WeaponsTabGroup tabGroup = GetComponentInChildren<WeaponsTabGroup>();
        // Hides every page first so that only the one chosen for the equipped weapon remains
        // active.
        tabGroup.Tabs.ForEach(x => x.Content.SetActive(false));

        GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
        // Without a player, all weapon pages stay hidden.
        if (player != null) {
            tabGroup.OnWeaponEquipped(player.GetComponent<Player>().EquippedWeapon);
        }
    }
}

/// <summary>
/// Links a weapon tab to its weapon type and the sprite used for that weapon's ammo.
/// </summary>
public class WeaponTabData : MonoBehaviour
{
    public DarkMatterEnums.Weapons weapon;
    public tk2dSprite weaponAmmoIcon;
}
