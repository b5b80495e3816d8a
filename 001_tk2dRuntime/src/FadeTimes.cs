/*
 * Holds fifteen float tuning values with defaults in one serializable group, so Unity can save and
 * edit them together in the Inspector. The code shown here never reads them.
 */
using UnityEngine;

[System.Serializable]
public class FadeTimes
{
    public float CrouchTime = 0.1f;
    public float JumpToLandingFade = 0.05f;
    public float LandingToIdleFade = 0.2f;
    public float WalkOrRunToJumpFade = 0.6f;
    public float WalkFade = 0.2f;
    public float RunFade = 0.2f;
    public float IdleFade = 0.2f;
    public float TurnToLedgeFade = 0.2f;
    public float WalkToLedgeFade = 0.2f;
    public float FallFade = 0.2f;
    public float FallLandingFade = 0.05f;
    public float CloseToWallFade = 0.5f;
    public float RunningJumpFade = 0.05f;
    public float RunningJumpLandingFade = 0.2f;
    public float GrabLedgeFade = 0.1f;
} 
