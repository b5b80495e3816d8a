/// <summary>
/// The mean frame time of the last 100 frames, written by the AverageDeltaTime component every
/// frame and used by the jump physics.
/// </summary>
public static class DeltaTime
{
    public static float AverageDeltaTime;
}
