/*
 * Drives the audio engine, enemy sound emitters, animation-timed sounds and the music manager
 * through simulated frames, then checks emitter counts, volumes and which clip is playing. Each
 * test starts from Scene.New. Master 80, effects 50 and music 50 are set in IWPrefs and their
 * change notices sent before the engine is added, so every expected volume is a product of those
 * levels. Scene.Frames advances time in 0.02 s frames, as the animation test's arithmetic shows.
 * Emitters and Playing look only at emitters currently handed out under the engine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Audio: the engine hands out pooled emitters at the volumes the options set; the music manager
// crossfades between moods.
public class AudioTests
{
	/// <summary>
	/// Taken from Scene.Errors before any step runs, so each test can check at its end that nothing
	/// was reported.
	/// </summary>
	readonly List<string> errors;
	readonly AudioEngine engine;

	public AudioTests()
	{
		Scene.New();
		errors = Scene.Errors();
		IWPrefs.SetInt("MasterVolume", 80);
		IWPrefs.SetInt("EffectsVolume", 50);
		IWPrefs.SetInt("MusicVolume", 50);
		// The notices come after the SetInt calls so the new levels are read before the engine is
		// added.
		SoundShared.NotifyEffectsVolumeChanged();
		SoundShared.NotifyMusicVolumeChanged();
		engine = Scene.Add<AudioEngine>("Audio");
		// Enemies is halved so that the first expected volume shows the channel level taking part.
		engine.ChannelLevels.Enemies = 0.5f;
	}

	static AudioClip Clip(string name, float seconds)
	{
		// The clip runs at 44100 samples a second, so its length is seconds × 44100 samples, for
		// example 44100 for one second.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false, false);
	}

	// The emitters handed out (active) under the engine.
	AudioSource[] Emitters()
	{
		return engine.GetComponentsInChildren<AudioSource>();
	}

	[Fact]
	public void EmitAudioPlaysOnAPooledEmitterAtTheOptionsVolumeAndReturnsIt()
	{
		Scene.Frames(1);
		// After one frame the engine holds 20 child emitters, and none of them is handed out yet.
		Assert.Equal(20, engine.transform.Cast<Transform>().Count(t => t.audio != null));
		Assert.Empty(Emitters());

		AudioClip growl = Clip("growl", 1);
		AudioEngine.EmitAudio(new Vector3(4, 2, 0), AudioChannel.Enemies, 0.5f, growl);
		Scene.Frames(10);
		AudioSource emitter = Assert.Single(Emitters());
		Assert.True(emitter.isPlaying);
		Assert.Same(growl, emitter.clip);
		Assert.Equal(new Vector3(4, 2, 0), emitter.transform.position);
		// 0.5 x effects 50% x master 80% x the Enemies level 0.5.
		Assert.Equal(0.1f, emitter.volume, 5);

		// 60 frames in all, 1.2 s, outlast the one-second clip, so its emitter has gone back to
		// the pool.
		Scene.Frames(50);
		Assert.Empty(Emitters());
		Assert.Empty(errors);
	}

	[Fact]
	public void EffectsVolumeChangeRescalesPlayingSoundsAndAFullPoolDropsSounds()
	{
		// There is one request more than the 20 pooled emitters: the last is dropped with a single
		// error and the other 20 keep playing.
		for (int i = 0; i < 21; i++)
			AudioEngine.EmitAudio(Vector3.zero, AudioChannel.Effect, 1, Clip("hum", 10));
		Assert.Equal(new[] { "Failed to create sound\n" }, errors);
		Scene.Frames(1);
		Assert.Equal(20, Emitters().Length);

		IWPrefs.SetInt("EffectsVolume", 100);
		SoundShared.NotifyEffectsVolumeChanged();
		Scene.Frames(1);
		// Volume 1 × effects 100% × master 80% gives 0.8 on every Effect emitter.
		Assert.All(Emitters(), e => Assert.Equal(0.8f, e.volume, 5));

		// Turned down to nothing and up again, the volumes stay numbers.
		IWPrefs.SetInt("EffectsVolume", 0);
		SoundShared.NotifyEffectsVolumeChanged();
		Scene.Frames(1);
		IWPrefs.SetInt("EffectsVolume", 100);
		SoundShared.NotifyEffectsVolumeChanged();
		Scene.Frames(1);
		Assert.All(Emitters(), e => Assert.False(float.IsNaN(e.volume)));
	}

	// An enemy's looped sound asked for while the player is out of its range starts once he comes near.
	[Fact]
	public void ALoopAskedForOutOfRangeStartsWhenThePlayerComesNear()
	{
		engine.gameObject.AddComponent<EnemySoundLibrary>();
		AudioClip hum = Clip("hum", 1);
		EnemySoundLibrary.SoundSetIndex[(int)DMEnemyType.Blister].Idle = new[] { hum };
		var player = new GameObject("Player");
		player.tag = "thePlayer";
		// At 50 units away with a maximum distance of 20, the looped sound is asked for while out
		// of range.
		player.transform.position = new Vector3(50, 0, 0);
		var body = new GameObject("Blister");
		// The body stays inactive while the emitter is configured, so it wakes with its type and
		// range already set.
		body.SetActive(false);
		var emitter = body.AddComponent<EnemySoundEmitter>();
		emitter.EnemyType = DMEnemyType.Blister;
		body.audio.maxDistance = 20;
		body.SetActive(true);

		emitter.PlaySound(DMEnemySound.Idle, true);
		Scene.Frames(2);
		Assert.False(body.audio.isPlaying);
		// At 5 units the player is inside the 20-unit range, and the loop starts within the next
		// frames.
		player.transform.position = new Vector3(5, 0, 0);
		Scene.Frames(2);
		Assert.True(body.audio.isPlaying);
		Assert.Same(hum, body.audio.clip);
	}

	[Fact]
	public void StopSoundSilencesTheClipAndReturnsItsEmitter()
	{
		AudioClip reload = Clip("reload", 2);
		AudioEngine.EmitAudio(Vector3.zero, AudioChannel.Weapons, 1, reload);
		Scene.Frames(1);
		AudioSource emitter = Assert.Single(Emitters());

		// Stopping by clip finds the emitter playing it, and a frame later that emitter is no
		// longer handed out.
		AudioEngine.StopSound(reload);
		Scene.Frames(1);
		Assert.Empty(Emitters());
		Assert.False(emitter.isPlaying);
		Assert.Empty(errors);
	}

	MusicManager Music(params MusicManager.Mood[] moods)
	{
		var music = Scene.Add<MusicManager>("Music");
		music.Moods = moods;
		// The first mood is taken as the starting mood, so at least one mood must be given.
		music.StartingMood = moods[0].Name;
		music.MusicStartingVolume = 0.5f;
		return music;
	}

	static MusicManager.Mood Mood(string name, float seconds, float fade = 1)
	{
		return new MusicManager.Mood { Name = name, Clip = Clip(name, seconds), FadeInSpeed = fade, FadeOutSpeed = fade };
	}

	AudioSource Playing(string clip)
	{
		return Emitters().SingleOrDefault(s => s.isPlaying && s.clip.name == clip);
	}

	[Fact]
	public void MusicStartsOnItsFirstUpdateAndCrossfadesToANewMood()
	{
		Music(Mood("Calm", 60), Mood("Fight", 60));
		Scene.Frames(1);
		AudioSource calm = Playing("Calm");
		// The track starts quiet on the first update and fades in at FadeInSpeed 1; after 61
		// frames, 1.22 s, it is at full level.
		Assert.True(calm.volume < 0.1f);
		Scene.Frames(60);
		// Music 50% x master 80% x the starting volume 0.5.
		Assert.Equal(0.2f, calm.volume, 5);

		MusicManager.ChangeMood("Fight");
		Scene.Frames(25);
		AudioSource fight = Playing("Fight");
		// 25 frames, 0.5 s, into a one-second crossfade, both tracks sit halfway, at 0.1 of the
		// full 0.2.
		Assert.Equal(0.1f, fight.volume, 2);
		Assert.Equal(0.1f, calm.volume, 2);
		Scene.Frames(50);
		Assert.False(calm.isPlaying);
		Assert.Equal(0.2f, fight.volume, 5);

		// Silence is not among the moods given; Fight keeps playing on the same emitter and no
		// error is reported.
		MusicManager.ChangeMood("Silence");
		Scene.Frames(10);
		Assert.Same(fight, Playing("Fight"));
		Assert.Empty(errors);
	}

	[Fact]
	public void AnAlternateMoodPlaysForOnePassWhenTheTrackLoops()
	{
		MusicManager.Mood calm = Mood("Calm", 1, 0.1f), eerie = Mood("Eerie", 1, 0.1f);
		calm.AltMood = "Eerie";
		// AltChance 1 makes the alternate certain each time the Calm track loops.
		calm.AltChance = 1;
		Music(calm, eerie);
		Scene.Frames(40);
		Assert.NotNull(Playing("Calm"));
		// At 60 frames, 1.2 s, the one-second Calm track has looped and Eerie has taken its place.
		// By 110 frames, 2.2 s, Eerie's single pass is over and Calm is back.
		Scene.Frames(20);
		Assert.NotNull(Playing("Eerie"));
		Assert.Null(Playing("Calm"));
		Scene.Frames(50);
		Assert.NotNull(Playing("Calm"));
		Assert.Empty(errors);
	}

	// Counts the watched sounds that come due instead of playing them.
	class CountedAnimationSounds : EnemyAnimationSounds
	{
		public int Played;

		protected override void HandleWatchedSound(AnimationSoundBase sound)
		{
			// The sound is counted instead of being handed to the emitter, so only its timing is
			// tested.
			Played++;
		}
	}

	[Theory]
	[InlineData(0.5f)]
	[InlineData(-1f)]
	public void AnimationSoundComesOnItsFrameOnceACycleAtAnySpeedOrDirection(float speed)
	{
		engine.gameObject.AddComponent<EnemySoundLibrary>();
		var body = new GameObject("Crawler");
		body.SetActive(false);
		// A looping one-second walk of 30 frames, with a step sound on frame 20.
		var walk = new AnimationClip { name = "walk", frameRate = 30, wrapMode = WrapMode.Loop };
		walk.SetCurve("", typeof(Transform), "localPosition.y", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
		body.AddComponent<Animation>().AddClip(walk, "walk");
		var sounds = body.AddComponent<CountedAnimationSounds>();
		sounds.SoundEmitter = Scene.Child("Sound", body.transform).AddComponent<EnemySoundEmitter>();
		sounds.Sounds = new[] { new EnemyAnimationSounds.EnemyAnimationSound { Clip = walk, frame = 20 } };
		body.SetActive(true);
		Scene.Frames(1);

		// At speed 0.5 the two waits are 80 and 100 frames; at -1 they are 40 and 50.
		body.animation["walk"].speed = speed;
		body.animation.Play("walk");
		// 0.8 of the clip has passed, then 1.8: frame 20 (0.67 s in) has come once, then twice.
		Scene.Frames((int)(0.8f / Mathf.Abs(speed) / 0.02f));
		Assert.Equal(1, sounds.Played);
		Scene.Frames((int)(1f / Mathf.Abs(speed) / 0.02f));
		Assert.Equal(2, sounds.Played);
		Assert.Empty(errors);
	}

	[Fact]
	public void AnAlternateChosenOnALongFrameKeepsPlaying()
	{
		MusicManager.Mood calm = Mood("Calm", 1, 0.1f), eerie = Mood("Eerie", 1, 0.1f);
		calm.AltMood = "Eerie";
		calm.AltChance = 1;
		Music(calm, eerie);
		// 45 frames bring the one-second Calm track to 0.9 s, and the 0.15 s frame carries it to
		// 1.05 s.
		Scene.Frames(45);
		// The loop is seen 0.05 s into the next pass; the alternate starts then.
		Scene.Frames(1, 0.15f);
		Scene.Frames(20);
		Assert.NotNull(Playing("Eerie"));
		Assert.Null(Playing("Calm"));
		Assert.Empty(errors);
	}
}
