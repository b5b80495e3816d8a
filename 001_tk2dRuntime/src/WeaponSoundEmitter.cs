/*
 * Weapon emitter built on SoundEmitterBase. InitClipLib takes the sound set for WeaponType from
 * WeaponSoundLibrary, sounds go to the Weapons channel, and each overload passes DMWeaponSound to
 * the base generic methods.
 */
using UnityEngine;

public sealed class WeaponSoundEmitter : SoundEmitterBase
{
    public DarkMatterEnums.Weapons WeaponType;

    public override void InitClipLib()
    {
        // The weapon enum value indexes the static table, so WeaponSoundLibrary.Awake must have
        // filled that slot first.
        var soundSet = WeaponSoundLibrary.SoundSetIndex[(int)this.WeaponType];
        // Position here is the slot each DMWeaponSound value selects; GetClipTypeName names it by
        // the enum name at that position.
        this.ClipLib = new AudioClip[][]
        {
            soundSet.Draw, soundSet.Fire, soundSet.Dry, soundSet.Cock, soundSet.Reload, soundSet.EmptyShell,
        };
    }

    public override AudioChannel GetAudioChannel()
    {
        return AudioChannel.Weapons;
    }

    public void PlaySound(DMWeaponSound sound)
    {
        this.PlaySound<DMWeaponSound>(sound);
    }

    public void PlaySound(DMWeaponSound sound, bool loop)
    {
        base.PlaySound<DMWeaponSound>(sound, loop);
    }

    public void PlaySound(DMWeaponSound sound, Vector3 position, float volume = .6f, int priority = 128)
    {
        this.PlaySound<DMWeaponSound>(sound, position, volume, priority);
    }

    protected override string GetClipTypeName(int index)
    {
        return System.Enum.GetNames(typeof(DMWeaponSound))[index];
    }
}
