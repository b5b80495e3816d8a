/*
 * Supplies player-specific data to AnimationSoundsBase: the watched sound entries, the emitter
 * type it requires and the animation states to ignore. Each watched sound is played through a
 * PlayerSoundEmitter, and walk and run steps become mud steps while the player is in mud. The mud
 * flag follows an events_manager event that is subscribed in Start and released in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimationSounds : AnimationSoundsBase
{
    [Serializable]
    public class PlayerAnimationSound : AnimationSoundBase
    {
        public DMPlayerSound Sound;
    }

    public PlayerAnimationSound[] Sounds;

    private bool inMud;

    protected override void Start()
    {
        base.Start();

        events_manager.OnPlayerInMudChange += OnPlayerInMudChange;
    }

    protected override void OnDestroy()
    {
        events_manager.OnPlayerInMudChange -= OnPlayerInMudChange;

        base.OnDestroy();
    }

    protected override AnimationSoundBase[] GetInitialWatchedSoundData()
    {
        return this.Sounds;
    }

    protected override void HandleWatchedSound(AnimationSoundBase sound)
    {
        // The cast expects the PlayerAnimationSound entries returned by
        // GetInitialWatchedSoundData.
        var playerSound = (sound as PlayerAnimationSound).Sound;
        if (inMud && (playerSound == DMPlayerSound.WalkStep || playerSound == DMPlayerSound.RunStep))
            playerSound = DMPlayerSound.MudStep;

        (this.SoundEmitter as PlayerSoundEmitter).PlaySound(playerSound);
    }

    protected override string[] GetIgnoreList()
    {
        var ignoreList = new List<string>();
        foreach (AnimationState state in animation)
        {
            if (state.name.StartsWith("ani_female_aim_"))
                ignoreList.Add(state.name);
        }

        return ignoreList.ToArray();
    }

    protected override Type GetRequiredEmitterType()
    {
        return typeof(PlayerSoundEmitter);
    }

    void OnPlayerInMudChange(bool inMud)
    {
        this.inMud = inMud;
    }
}
