using UnityEngine;

/// <summary>
/// Up and down moves on the ladder; Update passes the vertical axis and the speed of the current
/// ladder state and applies movedir through the character controller.
/// </summary>
public partial class PlayerClimbing
{
    /// <summary>
    /// Holding up longer than FastAscentTime turns a normal climb into a fast one. At the ladder
    /// top or under a ceiling the player stops and idles on the ladder.
    /// </summary>
    void ClimbUp(ref Vector3 movedir, float updown, float speed) {
        if (updown <= 0) {
            return;
        }

        if (GetPlayerTop() >= GetLadderTop() || movement.IsHeadBangingAgainstCeiling()) {
            movement.ChangeState(PlayerEnums.PlayerState.ladderidle);
            return;
        }

        movedir.y += speed * Time.deltaTime;

        if (movement.currentState == PlayerEnums.PlayerState.ladder && upKeyPressedTimer > FastAscentTime) {
            movement.ChangeState(PlayerEnums.PlayerState.ladderfastup);
        }
    }

    /// <summary>
    /// Holding down longer than FastDescentTime turns a normal climb into a fast one. Reaching
    /// ground at the ladder foot takes the player off the ladder.
    /// </summary>
    void ClimbDown(ref Vector3 movedir, float updown, float speed) {
        if (updown >= 0) {
            return;
        }

        if (movement.SlopeOrLedge() == PlayerMovement.Gradient.Ground && Mathf.Abs(GetLadderBottom() - transform.position.y) < 0.5f) {
            GetOffLadder();
            return;
        }

        movedir.y -= speed * Time.deltaTime;

        if (movement.currentState == PlayerEnums.PlayerState.ladder && downKeyPressedTimer > FastDescentTime) {
            movement.ChangeState(PlayerEnums.PlayerState.ladderfastdown);
        }
    }
}
