using UnityEngine;

/// <summary>
/// Panel held still until activated, then falls under gravity; the fall is saved.
/// </summary>
public class DMFallingCeilingPanel : DMObjectAction
{
    // Use this for initialization
    public override void Starting()
    {
        base.Starting();
        // set this thing to non falling state
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;

        // if has been loaded before set up in fallen state
        Load();
    }

    public override void activateThis(bool beenHit)
    {
        base.activateThis(false);
        // activate falling physics
        rigidbody.isKinematic = false;
        rigidbody.useGravity = true;
        Save();
    }

    private void Load()
    {
        bool fallenAlready;
        // A saved true drops it again on load instead of leaving it fixed.
        if (WorldState.Instance.GetBoolState(CreateId(), out fallenAlready))
        {
            if (fallenAlready)
            {
                rigidbody.isKinematic = false;
                rigidbody.useGravity = true;
            }
        }
    }

    private void Save()
    {
        WorldState.Instance.SaveBoolState(CreateId(), true);
    }

    private string CreateId()
    {
        return utils.CombineIds(BaseId, "DMFallingCeilingPanel", "fell");
    }
}
