/*
 * Player emitter built on SoundEmitterBase. InitClipLib builds one clip array per DMPlayerSound
 * slot from the shared PlayerSoundLibrary set, sounds go to the Player channel, and each overload
 * passes the enum to the base generic methods.
 */
using UnityEngine;

public sealed class PlayerSoundEmitter : SoundEmitterBase
{
    public override void InitClipLib()
    {
        // Slot 0 is filled by PlayerSoundLibrary.Awake, which must have run before InitClipLib.
        var soundSet = PlayerSoundLibrary.SoundSetIndex[0];
        // An array's position here is the slot a DMPlayerSound value selects, and GetClipTypeName
        // names it by the enum name at that position. So this order, not the PlayerSoundSet field
        // order, sets the mapping.
        this.ClipLib = new AudioClip[][]
        {
            soundSet.Damage, soundSet.Die, soundSet.Hurt, soundSet.WalkStep, soundSet.Breathing, soundSet.LedgeClimb,
            soundSet.FallLandingSelf, soundSet.RunStep, soundSet.MudStep, soundSet.LadderClimb,
            soundSet.FallLandingFloor, soundSet.Turn,
        };
    }

    public override AudioChannel GetAudioChannel()
    {
        return AudioChannel.Player;
    }

    public void PlaySound(DMPlayerSound sound)
    {
        this.PlaySound<DMPlayerSound>(sound);
    }

    public void PlaySound(DMPlayerSound sound, bool loop)
    {
        base.PlaySound<DMPlayerSound>(sound, loop);
    }

    public void PlaySound(DMPlayerSound sound, Vector3 position, float volume = .6f,
        int priority = 128)
    {
        this.PlaySound<DMPlayerSound>(sound, position, volume, priority);
    }

    protected override string GetClipTypeName(int index)
    {
        return System.Enum.GetNames(typeof(DMPlayerSound))[index];
    }
}
