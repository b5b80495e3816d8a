/*
 * Level-channel emitter with four rows, Start, Stop, Bong and Loop, read from
 * ElevatorSoundLibrary's static slot. A DMElevatorSound's integer value picks the row, so the row
 * order must follow the enum's values, and the enum's names label empty-row warnings.
 */
using UnityEngine;

public sealed class ElevatorSoundEmitter : SoundEmitterBase
{
    public override void InitClipLib()
    {
        var values = ElevatorSoundLibrary.SoundSetIndex[0];
        ClipLib = new AudioClip[][]
        {
            values.Start,
            values.Stop,
            values.Bong,
            values.Loop,
        };
    }

    public override AudioChannel GetAudioChannel()
    {
        return AudioChannel.Level;
    }

    public void PlaySound(DMElevatorSound sound)
    {
        PlaySound<DMElevatorSound>(sound);
    }

    public void PlaySound(DMElevatorSound sound, bool loop)
    {
        base.PlaySound(sound, loop);
    }

    public void PlaySound(DMElevatorSound sound, Vector3 position, float volume = 0.6f, int priority = 128)
    {
        PlaySound<DMElevatorSound>(sound, position, volume, priority);
    }

    protected override string GetClipTypeName(int index)
    {
        return System.Enum.GetNames(typeof(DMElevatorSound))[index];
    }
}
