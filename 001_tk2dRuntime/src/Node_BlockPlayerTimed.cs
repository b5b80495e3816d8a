/*
 * On enable, freezes the player with gravity still applied. After BlockTime seconds, EnablePlayer
 * unfreezes them and clears ApplyGravityWhenFrozen. Disabling has no effect, so an enable always
 * ends in a timed release.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/BlockPlayerTimed")]
public class Node_BlockPlayerTimed : ObjectActionNode
{
    public float BlockTime = 3f;
    Player player;
    PlayerMovement movement;
	
	public override void EnableNode() {

        AcquirePlayer();
		player.freezePlayer(true);
        movement.ApplyGravityWhenFrozen = true;

        // Invoke finds the method by its name string, so renaming EnablePlayer needs this string
        // changed too.
        Invoke("EnablePlayer", BlockTime);
	}
	
	public override void DisableNode() {
	}
	
	public override void Awaking() {
	}
	
	public override void Starting() {
	}
	
	public override void BreakNode() {
	}
	
	public override void DisableInstant() {
	}
	
	public override void EnableInstant() {
	}

    void AcquirePlayer()
    {
        // Only player is tested. movement is assumed to have been found in the same pass.
        if (player != null) return;

        GameObject go = GameObject.FindGameObjectWithTag("thePlayer");

        player = go.GetComponent<Player>();
        movement = go.GetComponent<PlayerMovement>();
    }

    void EnablePlayer()
    {
        player.freezePlayer(false);
        movement.ApplyGravityWhenFrozen = false;;
    }
}
