/*
 * Keeps four text counters in step with the player's resource amounts. Awake subscribes to
 * resource updates and then fills every counter once, from the inventory if there is one or with
 * zeros otherwise; each later update rewrites a single counter.
 */
using UnityEngine;

public class ResourcesPanel : MonoBehaviour
{
    public tk2dTextMesh CounterScrap;
    public tk2dTextMesh CounterFullerene;
    public tk2dTextMesh CounterAmber;
    public tk2dTextMesh CounterDimedron;

    void Awake()
    {
        events_manager.ResourcesUpdated += OnResourcesUpdated;

        Inventory inv = PlayerManager.GetPlayerInventory();
        if (inv != null) {
            OnResourcesUpdated(ResourceType.Scrap, inv.GetResourceCount(ResourceType.Scrap));
            OnResourcesUpdated(ResourceType.Fullerene, inv.GetResourceCount(ResourceType.Fullerene));
            OnResourcesUpdated(ResourceType.Amber, inv.GetResourceCount(ResourceType.Amber));
            OnResourcesUpdated(ResourceType.Dimedron, inv.GetResourceCount(ResourceType.Dimedron));
        } else {
            OnResourcesUpdated(ResourceType.Scrap, 0);
            OnResourcesUpdated(ResourceType.Fullerene, 0);
            OnResourcesUpdated(ResourceType.Amber, 0);
            OnResourcesUpdated(ResourceType.Dimedron, 0);
        }
    }

    void OnDestroy()
    {
        events_manager.ResourcesUpdated -= OnResourcesUpdated;	
    }

    private void OnResourcesUpdated(ResourceType type, int quantity)
    {
        // A resource type without a case here leaves all counters unchanged.
        switch (type) {
            case ResourceType.Scrap:
                CounterScrap.text = quantity.ToString();
                // Commit makes tk2d rebuild the text mesh from the new text; without it the old
                // number stays on screen.
                CounterScrap.Commit();
                break;

            case ResourceType.Fullerene:
                CounterFullerene.text = quantity.ToString();
                CounterFullerene.Commit();
                break;

            case ResourceType.Amber:
                CounterAmber.text = quantity.ToString();
                CounterAmber.Commit();
                break;

            case ResourceType.Dimedron:
                CounterDimedron.text = quantity.ToString();
                CounterDimedron.Commit();
                break;
        }
    }
}
