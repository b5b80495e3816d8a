/*
 * When activated, swaps all of the player's scrap for fullerene at the ScrapConversion rate and
 * plays a conversion sound. Nothing happens when the player has less scrap than
 * ScrapToFullereneRatio.
 */
using UnityEngine;

public class fullereneConverter : DMObjectAction {
  private Inventory theInventory;
  public float ScrapToFullereneRatio = 5f;
  public float BonusPerThousand = 0.01f;

  void OnEnable()
  {
    events_manager.onPlayerStarting += HandleEvents_manageronPlayerStarting;
  }
  
  void OnDisable()
  {
    events_manager.onPlayerStarting -= HandleEvents_manageronPlayerStarting;
  }

  void HandleEvents_manageronPlayerStarting (GameObject thisPlayer)
  {
    theInventory = thisPlayer.GetComponent<Inventory>();
  }

  void Start()
  {

  }

  public override void activateThis(bool beenHit)
  {
    // The inventory is looked up by tag again on every activation, replacing the one cached at
    // player start.
    theInventory = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Inventory>();
    if(theInventory != null)
    {
      // With the default ratio of 5, this matches FullereneCount, which returns 0 below 5 scrap.
      if(theInventory.GetResourceCount(ResourceType.Scrap) < ScrapToFullereneRatio)
      {
        return;
      }

      int newFullereneCount = ScrapConversion.FullereneCount(theInventory.GetResourceCount(ResourceType.Scrap));
      // All scrap is removed by adding its negative count.
      theInventory.AddResources(ResourceType.Scrap, -theInventory.GetResourceCount(ResourceType.Scrap));
      theInventory.AddResources(ResourceType.Fullerene, newFullereneCount);

      AudioEngine.EmitAudio(transform.position, AudioChannel.Effect, 1f, EffectsSoundLibrary.UISoundSetIndex.ConvertScrap);
      // A lucky roll only logs a warning.
      if (ScrapConversion.ShouldGiveTreat())
      {
        Debug.LogWarning("GIVE ME A TREAT");
      }
    }
  }
}
