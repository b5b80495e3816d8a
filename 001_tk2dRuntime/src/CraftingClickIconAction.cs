/*
 * Drives one crafting icon. It reads the item's requirements and the player's inventory, picks a
 * status (locked, weapon unowned, no resources or craftable) and swaps the sprite to match. The
 * status is recomputed when the component is enabled, when the player starts, when resources
 * change and when crafting is called. Toggling the node through EnableNode or DisableNode attempts
 * a craft: only a craftable status raises the craft event, and any other status plays a refusal
 * sound. The sprite ids used by processStatus are cached in Awaking; until then they hold zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public sealed class CraftingClickIconAction : ObjectActionNode 
{
  public requirement reqs { get; private set; }
  public craftables craftable;
  public craftableStatus iconStatus;

  /// <summary>
  /// Sprite id of the icon_name + "_no" variant, shared by the no-resources and weapon-unowned
  /// statuses.
  /// </summary>
  private int NoResIDX;
  /// <summary>
  /// Sprite id shown while the blueprint is not owned; it can be overridden in the inspector.
  /// </summary>
  public int NoBlueprintIDX = 36;
  /// <summary>
  /// Sprite id the icon had in Awaking, restored when the item is craftable.
  /// </summary>
  private int startIDX;
  public string icon_name;

  private Inventory inv;

  private tk2dSprite sprite;

  /// <summary>
  /// Ammo types that need at least one of the listed weapons owned; craftables missing from this
  /// map skip the weapon check. For example, Shells need the Shotgun, while Rounds accept either
  /// assault rifle.
  /// </summary>
  private readonly Dictionary<craftables, DarkMatterEnums.Weapons[]> AmmoRestrctions = new Dictionary<craftables, DarkMatterEnums.Weapons[]> {
    {
      craftables.Rounds,
      new[] { DarkMatterEnums.Weapons.AssaultRifle,DarkMatterEnums.Weapons.AssaultRifleTutorial }
    },
    {
      craftables.Acidrounds,
      new[] { DarkMatterEnums.Weapons.AssaultRifle,DarkMatterEnums.Weapons.AssaultRifleTutorial }
    },
    {
      craftables.Firerounds,
      new[] { DarkMatterEnums.Weapons.AssaultRifle,DarkMatterEnums.Weapons.AssaultRifleTutorial }
    },
    {
      craftables.Icerounds,
      new[] { DarkMatterEnums.Weapons.AssaultRifle,DarkMatterEnums.Weapons.AssaultRifleTutorial }
    },
    {
      craftables.Shells,
      new[] { DarkMatterEnums.Weapons.Shotgun }
    },
    {
      craftables.Acidshells,
      new[] { DarkMatterEnums.Weapons.Shotgun }
    },
    {
      craftables.Fireshells,
      new[] { DarkMatterEnums.Weapons.Shotgun }
    },
    {
      craftables.Iceshells,
      new[] { DarkMatterEnums.Weapons.Shotgun }
    },
    {
      craftables.Grenades,
      new[] { DarkMatterEnums.Weapons.Grenadelauncher }
    },
    {
      craftables.Acidgrenades,
      new[] { DarkMatterEnums.Weapons.Grenadelauncher }
    },
    {
      craftables.Firegrenades,
      new[] { DarkMatterEnums.Weapons.Grenadelauncher }
    },
    {
      craftables.Icegrenades,
      new[] { DarkMatterEnums.Weapons.Grenadelauncher }
    },
    {
      craftables.Rockets,
      new[] { DarkMatterEnums.Weapons.Rocketlauncher }
    },
    {
      craftables.Acidrockets,
      new[] { DarkMatterEnums.Weapons.Rocketlauncher }
    },
    {
      craftables.Firerockets,
      new[] { DarkMatterEnums.Weapons.Rocketlauncher }
    },
    {
      craftables.Icerockets,
      new[] { DarkMatterEnums.Weapons.Rocketlauncher }
    },
    {
      craftables.energypacks,
      new[] { DarkMatterEnums.Weapons.Beamweapon }
    }
  };

  /// <summary>
  /// Subscribes before GrabPlayer so that later events refresh the icon.
  /// </summary>
  private void OnEnable()
  {
    events_manager.onPlayerStarting += this.events_manager_onPlayerStarting;
    events_manager.ResourcesUpdated += this.events_manager_ResourcesUpdated;
    events_manager.onPlayerCallingCrafting += this.events_manager_onPlayerCallingCrafting;
    GrabPlayer();
    if(inv != null)
    {
      CheckResources();
    }
  }

  void events_manager_onPlayerCallingCrafting(GameObject thisPlayer)
  {
    CheckResources();
  }

  void events_manager_ResourcesUpdated(ResourceType resourceType, int quantity)
  {
    CheckResources();
  }

  void events_manager_onPlayerStarting(GameObject thisPlayer)
  {
    // Replaces the cached inventory with the starting player's, so a newly started player is
    // picked up.
    inv = thisPlayer.GetComponent<Inventory>();
    CheckResources();
  }
  
  private void OnDisable()
  {
    events_manager.onPlayerStarting -= this.events_manager_onPlayerStarting; ;
    events_manager.ResourcesUpdated -= this.events_manager_ResourcesUpdated;   
    events_manager.onPlayerCallingCrafting -= this.events_manager_onPlayerCallingCrafting;
  }

  /// <summary>
  /// The sprite is reapplied even when the status has not changed.
  /// </summary>
  public void changeStatus(craftableStatus statusUpdate)
  {
    if(iconStatus != statusUpdate)
    {
      iconStatus = statusUpdate;
    }
    processStatus(iconStatus);
  }

  /// <summary>
  /// Any status value not listed here leaves the sprite unchanged.
  /// </summary>
  public void processStatus(craftableStatus status)
  {
    switch (status) 
    {
      case craftableStatus.locked:
        sprite.spriteId = NoBlueprintIDX;
        break;
      case craftableStatus.noresources:
      case craftableStatus.weaponUnowned:
        sprite.spriteId = NoResIDX;
        break;
      case craftableStatus.craftable:
        sprite.spriteId = startIDX;
        break;
    }
  }

  /// <summary>
  /// Checks run in priority order: a missing blueprint wins over a missing weapon, which wins over
  /// missing resources. Does nothing until both the inventory and the requirements are known.
  /// </summary>
  private void CheckResources()
  {
    if(inv == null || reqs == null)
    {
      return;
    }
    if (!inv.BlueprintOwned(reqs.blueprintrequired))
    {
      changeStatus(craftableStatus.locked);
      return;
    }

    // Any() is true as soon as one listed weapon is owned.
    if(AmmoRestrctions.ContainsKey(craftable) && !AmmoRestrctions[craftable].Any(x => inv.HasWeapon(x)))
    {
      changeStatus(craftableStatus.weaponUnowned);
    }
    else if (!inv.ResourcesSufficient(craftable, reqs))
    {
      changeStatus(craftableStatus.noresources);
    }
    else
    {
      changeStatus(craftableStatus.craftable);
    }
  }
  
  /// <summary>
  /// Lazily fills in the inventory (from the object tagged thePlayer), the requirements and the
  /// sprite, then refreshes the status.
  /// </summary>
  private void GrabPlayer()
  {
    if (inv == null)
    {
      // FindGameObjectWithTag returns null when no object has the tag, so the lookup is guarded.
      if (GameObject.FindGameObjectWithTag("thePlayer"))
      {
        inv = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Inventory>();
      }
    }
    if(reqs == null)
    {
      reqs = scr_crafts.findRequirements(craftable);
    }
    if(sprite == null)
    {
      sprite = GetComponent<tk2dSprite>();
    }
    CheckResources();
  }

  /// <summary>
  /// Both enabling and disabling attempt a craft, so every toggle of the node counts as a click.
  /// </summary>
  public override void EnableNode () 
  {
    AttemptCraft();
    Scale();
  }

  void Scale()
  {
    SpriteScaler ss = gameObject.GetComponent<SpriteScaler>();
    if(ss != null) ss.Animate();
  }

  public override void DisableNode ()
  {
    AttemptCraft();
    Scale();
  }

  /// <summary>
  /// Gates only on the cached status; the craft itself is carried out by whatever handles the
  /// CraftCraftable event.
  /// </summary>
  private void AttemptCraft()
  {
    if(iconStatus != craftableStatus.craftable)
    {
      AudioEngine.EmitAudio(transform.position, AudioChannel.Effect, 1f, EffectsSoundLibrary.UISoundSetIndex.CraftItemCant, false);
      return;
    }
    events_manager.CraftCraftable(craftable);
    AudioEngine.EmitAudio(transform.position, AudioChannel.Effect, 1f, EffectsSoundLibrary.UISoundSetIndex.CraftItem, false);
    return;
  }

  public override void Awaking(){
    sprite = gameObject.GetComponent<tk2dSprite>();
    startIDX = sprite.spriteId;
    // Looks up the sprite named icon_name + "_no" in the sprite's collection.
    NoResIDX = sprite.GetSpriteIdByName(icon_name + "_no");
  }

  public override void Starting(){
    reqs = scr_crafts.findRequirements(craftable);
  }

  public override void BreakNode () {}

  public override void DisableInstant (){}

  public override void EnableInstant (){}

}
