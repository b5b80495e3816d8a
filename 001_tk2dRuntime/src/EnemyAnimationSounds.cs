/*
 * Supplies the Sounds array to AnimationSoundsBase as watched data. When one of them fires, its
 * DMEnemySound plays through the attached emitter, which the base class is told must be an
 * EnemySoundEmitter.
 */
using System;
using UnityEngine;

public class EnemyAnimationSounds : AnimationSoundsBase
{
    [Serializable]
    public class EnemyAnimationSound : AnimationSoundBase
    {
        public DMEnemySound Sound = DMEnemySound.Idle;
    }

    public EnemyAnimationSound[] Sounds = null;

    protected override AnimationSoundBase[] GetInitialWatchedSoundData()
    {
        return Sounds;
    }

    protected override void HandleWatchedSound(AnimationSoundBase sound)
    {
        (SoundEmitter as EnemySoundEmitter).PlaySound(((EnemyAnimationSound)sound).Sound);
    }

    protected override Type GetRequiredEmitterType()
    {
        return typeof(EnemySoundEmitter);
    }
}
