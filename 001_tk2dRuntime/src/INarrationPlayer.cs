/// <summary>
/// An object that can play narrator clips; notification_processor asks it for the clip ids to
/// cache.
/// </summary>
public interface INarrationPlayer
{
    int[] GetNarratorClipIndexes();
}
