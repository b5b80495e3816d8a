/*
 * Plays narrator message theMessage on enable, unless the player already holds the assault rifle
 * and the Fire blueprint. The player's Inventory is looked up lazily by tag and cached.
 * GetNarratorClipIndexes exposes the single message index.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Narrator Trigger")]
public class DM_Narrator_2_7 : ObjectActionNode, INarrationPlayer
{
    public int theMessage;
    Inventory inv;
    public float messageTimer = 3f;
    public int messagePriority = 1;

    private void playMessage()
    {
        GetInv();

        // The message is skipped only when both are owned. Example: rifle owned but no Fire
        // blueprint still plays it.
        if (!inv.HasWeapon( DarkMatterEnums.Weapons.AssaultRifle ) || !inv.HasBlueprint( blueprints.Fire))
        {
            events_manager.narratorString(theMessage, messageTimer, messagePriority);
        }
    }

    /// <summary>
    /// Searches for the object tagged thePlayer only while inv is null, so after the first success
    /// the lookup never repeats.
    /// </summary>
    void GetInv()
    {
        if (inv == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("thePlayer");
            inv = go.GetComponent<Inventory>();
        }
    }

    public override void EnableNode()
    {
        playMessage();
    }

    public override void DisableNode()
    {
    }

    public override void Awaking()
    {
    }

    public override void Starting()
    {
    }

    public override void BreakNode()
    {
    }

    public override void DisableInstant()
    {
    }

    public override void EnableInstant()
    {
    }

    public int[] GetNarratorClipIndexes()
    {
        return new int[] { theMessage };
    }
}
