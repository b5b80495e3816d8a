/*
 * Enemy-channel emitter whose clip table comes from the EnemySoundLibrary slot chosen by
 * EnemyType's integer value. Enemy sounds pass through to the base class as row indices.
 */
using UnityEngine;

public sealed class EnemySoundEmitter : SoundEmitterBase
{
    public DMEnemyType EnemyType;

    public override void InitClipLib()
    {
        // Slot i holds the set that EnemySoundLibrary.Awake wrote at i; for example, value 9 gets
        // the Samurai set. EnemyType values must therefore follow that order.
        var values = EnemySoundLibrary.SoundSetIndex[(int)EnemyType];
        // The row order here, not EnemySoundSet's field order, must match DMEnemySound's integer
        // values. The base class ignores a value past the last row.
        ClipLib = new AudioClip[][]
        {
            values.Idle,
            values.Persue,
            values.Angry,
            values.Damage,
            values.Die,
            values.Jump,
            values.PreJump,
            values.AttackReady,
            values.Attack,
            values.Hurt,
            values.Step,
            values.Healing,
            values.Chewing,
            values.Explode,
            values.AttackSecondary,
            values.AttackTertiary,
            values.Taunt,
            values.DamageResisted,
        };
    }

    public override AudioChannel GetAudioChannel()
    {
        return AudioChannel.Enemies;
    }

    public void PlaySound(DMEnemySound sound)
    {
        PlaySound<DMEnemySound>(sound);
    }

    public void PlaySound(DMEnemySound sound, bool loop)
    {
        base.PlaySound(sound, loop);
    }

    public void PlaySound(DMEnemySound sound, Vector3 position, float volume = 0.6f, int priority = 128)
    {
        PlaySound<DMEnemySound>(sound, position, volume, priority);
    }

    protected override string GetClipTypeName(int index)
    {
        return System.Enum.GetNames(typeof(DMEnemySound))[index];
    }
}
