/*
 * Effects-channel emitter whose clip table has two rows, ImpactMetal then ImpactFlesh, taken from
 * the static set that EffectsSoundLibrary fills in Awake. The PlaySound overloads pass a
 * DMEffectsSound to the base class, which uses its integer value as the row index.
 */
using UnityEngine;

public sealed class EffectsSoundEmitter : SoundEmitterBase
{
    public override void InitClipLib()
    {
        var effectsSoundLibrary = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<EffectsSoundLibrary>();
        if (effectsSoundLibrary == null)
            return;

        // Reads the static slot rather than the component just found, so the library's Awake must
        // already have run.
        var values = EffectsSoundLibrary.SoundSetIndex[0];
        ClipLib = new AudioClip[][]
        {
            values.ImpactMetal,
            values.ImpactFlesh,
        };
    }

    public override AudioChannel GetAudioChannel()
    {
        return AudioChannel.Effect;
    }

    public void PlaySound(DMEffectsSound sound)
    {
        PlaySound<DMEffectsSound>(sound);
    }

    public void PlaySound(DMEffectsSound sound, bool loop)
    {
        base.PlaySound(sound, loop);
    }

    public void PlaySound(DMEffectsSound sound, Vector3 position, float volume = 0.6f, int priority = 128)
    {
        PlaySound<DMEffectsSound>(sound, position, volume, priority);
    }

    protected override string GetClipTypeName(int index)
    {
        return System.Enum.GetNames(typeof(DMEffectsSound))[index];
    }
}
