using System;

/// <summary>
/// Mixer level of each audio channel, set in the inspector on the AudioEngine; 1 leaves a sound
/// at the volume it was emitted with.
/// </summary>
[Serializable]
public class ChannelVolumes
{
    public float Other = 1f;
    public float Effect = 1f;
    public float Weapons = 1f;
    public float Music = 1f;
    public float Enemies = 1f;
    public float Player = 1f;
    public float Level = 1f;

    public float GetChannelVolume(AudioChannel channel)
    {
        switch (channel)
        {
            case AudioChannel.Effect: return Effect;
            case AudioChannel.Weapons: return Weapons;
            case AudioChannel.Music: return Music;
            case AudioChannel.Enemies: return Enemies;
            case AudioChannel.Player: return Player;
            case AudioChannel.Level: return Level;
            default: return Other;
        }
    }
}
