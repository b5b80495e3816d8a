/*
 * Animates a module icon across the UI when a weapon module is added or removed, driven by the
 * module events it listens to from Start until it is destroyed. Each event spawns a copy of
 * ModulePrefab at the event position, parents it under the camera tagged UICamera and sets its
 * sprite. An added module's icon moves to its slot in the active weapon tab, and a removed
 * module's icon moves to the matching spare cell in WeaponUpgrades. The icon is destroyed when its
 * move finishes, or at once when there is no target.
 */
using System.Xml.Serialization;
using UnityEngine;

public class ModuleTweens : MonoBehaviour
{
    public GameObject ModulePrefab;
    public WeaponUpgrades WeaponUpgrades;

    public GameObject BeamTabContent;
    public GameObject GrenadeLauncherTabContent;
    public GameObject RifleTabContent;
    public GameObject RocketLauncherTabContent;
    public GameObject ShotgunTabContent;

    /// <summary>
    /// Looked up by tag on the first event and cached for later ones.
    /// </summary>
    private Transform UICamera;

    /// <summary>
    /// Seconds each icon move takes; both weapon upgrade panels wait a hard-coded 0.5 seconds of
    /// real time before revealing changed cells, which matches this default.
    /// </summary>
    public float Duration = 0.5f;

    void Start()
    {
        events_manager.ModuleRemoved += ModuleRemoved;
        events_manager.ModuleAdded += ModuleAdded;
    }

    void OnDestroy()
    {
        events_manager.ModuleRemoved -= ModuleRemoved;
        events_manager.ModuleAdded -= ModuleAdded;
    }
 
    private void ModuleAdded(Vector3 origin, WeaponModuleType type, int slot, int spriteId)
    {
        if (UICamera == null) {
            UICamera = GameObject.FindGameObjectWithTag("UICamera").transform;
        }

        // WeaponUpgradeCell sends its own position as origin, so the icon starts on the spare cell
        // that was clicked.
        var module = Instantiate(ModulePrefab, origin, Quaternion.identity) as GameObject;
        
        module.transform.parent = UICamera;
        tk2dSprite moduleSprite = module.GetComponent<tk2dSprite>();
        // The sprite id comes with the event, copied from the clicked spare cell.
        moduleSprite.spriteId = spriteId;

        // The checks run in order, and each active tab overwrites the earlier result, so the last
        // active tab in this order wins.
        CurrentWeaponUpgrades destination = null;
        if (BeamTabContent.activeInHierarchy) {
            destination = BeamTabContent.GetComponentInChildren<CurrentWeaponUpgrades>();
        }
        if (GrenadeLauncherTabContent.activeInHierarchy) {
            destination = GrenadeLauncherTabContent.GetComponentInChildren<CurrentWeaponUpgrades>();
        }
        if (RifleTabContent.activeInHierarchy) {
            destination = RifleTabContent.GetComponentInChildren<CurrentWeaponUpgrades>();
        }
        if (RocketLauncherTabContent.activeInHierarchy) {
            destination = RocketLauncherTabContent.GetComponentInChildren<CurrentWeaponUpgrades>();
        }
        if (ShotgunTabContent.activeInHierarchy) {
            destination = ShotgunTabContent.GetComponentInChildren<CurrentWeaponUpgrades>();
        }

        // With no active tab or no slot (-1) the icon is not tweened and is destroyed at once.
        if (destination != null && slot > -1) {
            // slot is used as an index into the target's UpgradeCells, so any slot above -1 must
            // lie within that array.
            TweenEngine.Tween(TweenType.Move, 
                              module, 
                              destination.UpgradeCells[slot].transform.position, 
                              Duration, 
                              TweenEaseType.Cubic, 
                              TweenFlags.UI, 
                              0, 
                              null, 
                              null, 
                              new TweenEngine.TweenCallback(() =>
            {
                Destroy(module);
            }));
        } else {
            Destroy(module);
        }
    }

    private void ModuleRemoved(Vector3 p, WeaponModuleType type)
    {
        if (UICamera == null) {
            UICamera = GameObject.FindGameObjectWithTag("UICamera").transform;
        }

        var module = Instantiate(ModulePrefab, p, Quaternion.identity) as GameObject;
        module.transform.parent = UICamera;
        
        tk2dSprite moduleSprite = module.GetComponent<tk2dSprite>();
        // The sprite is picked by name for each module type; a type without a case keeps the
        // prefab's sprite.
        switch (type) {
            case WeaponModuleType.Clip:
                moduleSprite.spriteId = moduleSprite.GetSpriteIdByName ("inv_icon_WeaponUp_ExtraClip");
                break;
            case WeaponModuleType.Damage:
                moduleSprite.spriteId = moduleSprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraDamage");
                break;
            case WeaponModuleType.Precision:
                moduleSprite.spriteId = moduleSprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraPrecision");
                break;
            case WeaponModuleType.RateOfFire:
                moduleSprite.spriteId = moduleSprite.GetSpriteIdByName("inv_icon_WeaponUp_ExtraRateOfFire");
                break;
            case WeaponModuleType.Reload:
                moduleSprite.spriteId = moduleSprite.GetSpriteIdByName("inv_icon_WeaponUp_ReducedReload");
                break;
        }

        // Flies to the first spare cell showing this type; if none shows it the icon is destroyed
        // at once.
        foreach (var cell in this.WeaponUpgrades.UpgradeCells) {
            // Matches on the type each spare cell was last given by
            // WeaponUpgrades.UpdateUpgradeCells.
            if (cell.ModuleType == type) {
                TweenEngine.Tween(TweenType.Move, 
                                  module, 
                                  cell.transform.position, 
                                  Duration, 
                                  TweenEaseType.Cubic, 
                                  TweenFlags.UI, 
                                  0, 
                                  null, 
                                  null, 
                                  new TweenEngine.TweenCallback(() =>
                {
                    Destroy(module);
                }));
                // Returning here lets only one tween run; falling through would destroy the icon
                // while it is still moving.
                return;
            }
        }
        Destroy(module);
    }
}
