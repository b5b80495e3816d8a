using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class NarratorTests : IDisposable
{
	/// <summary>
	/// Deleted as a whole in Dispose, so every test writes its files again.
	/// </summary>
	static readonly string audioDir = Path.Combine(AppContext.BaseDirectory, "Resources", "audio");
	readonly tk2dTextMesh subtitles;
	readonly AudioEngine audioEngine;

	public NarratorTests()
	{
		Scene.New();
		// Static state, so it is cleared for each test.
		notification_storage.Notifications.Clear();
		scr_LevelManager.NarratorPickedUp = 0;
		// The voice of line 1 in the current language, and the shared clip for lines without a voice.
		WriteVoice(Path.Combine(audioDir, "VO", "voice", "English", "narrator_1.wav"), 3f);
		WriteVoice(Path.Combine(audioDir, "VO", "voice", "novoice.wav"), 0.5f);

		Scene.Add<notification_storage>("SceneManagers");
		audioEngine = Scene.Add<AudioEngine>("AudioEngine");
		subtitles = Scene.Add<tk2dTextMesh>("Subtitles");
		subtitles.gameObject.AddComponent<notification_processor>();
	}

	public void Dispose()
	{
		Directory.Delete(audioDir, true);
	}

	// An 8-bit mono PCM file of silence at 1000 samples a second.
	static void WriteVoice(string path, float seconds)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		// One byte per sample at 1000 samples a second: 3 s gives 3000 data bytes.
		int samples = (int)(seconds * 1000);
		using (var w = new BinaryWriter(File.Create(path)))
		{
			// The RIFF size is the 36 header bytes after the size field plus the data, so the 3 s
			// file gives 3036.
			w.Write("RIFF".ToCharArray()); w.Write(36 + samples); w.Write("WAVEfmt ".ToCharArray());
			// PCM format 1, one channel, 1000 Hz, 1000 bytes a second, 1-byte blocks, 8 bits.
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(1000); w.Write(1000); w.Write((short)1); w.Write((short)8);
			w.Write("data".ToCharArray()); w.Write(samples);
			// 128 is the zero level of unsigned 8-bit PCM, so the clip is silent.
			w.Write(Enumerable.Repeat((byte)128, samples).ToArray());
		}
	}

	string PlayingVoice()
	{
		return audioEngine.GetComponentsInChildren<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).SingleOrDefault();
	}

	[Fact]
	public void NarratorNodePlaysItsVoiceAndTypesTheLine()
	{
		var narrator = Scene.Node<DM_Narrator>("NarratorTrigger");
		narrator.theMessage = 1;
		// Collects logged errors; starting the node must log none.
		var errors = Scene.Errors();
		Scene.Frames(1);
		Assert.Empty(errors);

		Scene.Use(narrator);
		Scene.Frames(1);
		Assert.Equal("narrator_1", PlayingVoice());

		Scene.Frames(100);
		// After 100 frames the line is fully typed out.
		Assert.Equal("Narrator line 1", subtitles.text);

		// The line stays up for its voice (3 s) and a little more, then goes.
		Scene.Frames(50);
		Assert.NotEqual(string.Empty, subtitles.text);
		Scene.Frames(10);
		Assert.Equal(string.Empty, subtitles.text);
	}

	[Fact]
	public void WithSubtitlesOffTheVoicePlaysButNoTextShows()
	{
		Scene.Frames(1);
		events_manager.narratorString(1, 3f, 1);
		Scene.Frames(10);
		Assert.NotEqual(string.Empty, subtitles.text);

		// As the subtitles option tells it when unchecked, then checked again.
		events_manager.FireSubtitleOptionChange(false);
		Scene.Frames(10);
		Assert.Equal(string.Empty, subtitles.text);
		Assert.Equal("narrator_1", PlayingVoice());
		events_manager.FireSubtitleOptionChange(true);
		Scene.Frames(20);
		Assert.StartsWith("Narrator line", subtitles.text);
	}

	[Fact]
	public void LineWithoutAVoiceInTheLanguageGetsTheNoVoiceClipAndItsLength()
	{
		var node = Scene.Add<ActionNodeV2_PlayNarratorMessage>("NarratorNode");
		node.theMessage = 2;
		Scene.Frames(1);

		node.TriggerNode(node.NodeIndex, false);
		Scene.Frames(3);
		Assert.Equal("novoice", PlayingVoice());
		Scene.Frames(15);
		Assert.Equal("Narrator line 2", subtitles.text);
		Scene.Frames(20);
		Assert.Equal(string.Empty, subtitles.text);
	}

	[Fact]
	public void HigherPriorityDropsWaitingLinesButTheLineOnShowFinishes()
	{
		Scene.Frames(1);
		events_manager.narratorString(1, 3f, 1);
		Scene.Frames(1);
		events_manager.narratorString(2, 3f, 1);
		events_manager.narratorString(3, 3f, 2);

		Scene.Frames(155);
		Assert.Equal("Narrator line 1", subtitles.text);
		Scene.Frames(18);
		Assert.Equal("Narrator line 3", subtitles.text);
		// Line 2 would be showing now had it stayed in the queue.
		Scene.Frames(17);
		Assert.Equal(string.Empty, subtitles.text);
	}

	[Fact]
	public void RepeatingNotificationSpeaksAtGrowingCountsThenFallsSilent()
	{
		var fired = new List<int>();
		events_manager.sthToNarrate listen = (id, time, prio) => fired.Add(id);
		events_manager.youShouldKnow += listen;
		var shown = new List<string>();
		try
		{
			Scene.Frames(1);
			// Line 90 starts at a count of 1, grows the count needed by 2x and speaks three times.
			for (int add = 1; add <= 10; add++)
			{
				events_manager.NotificationAdd(90);
				// Negative markers mark each add, so the list shows when the line spoke: after
				// adds 1, 3 and 7, gaps of 2 and then 4.
				fired.Add(-add);
			}
			for (int i = 0; i < 120; i++)
			{
				Scene.Frames(1);
				if (subtitles.text.Length == 17 && !shown.Contains(subtitles.text)) shown.Add(subtitles.text);
			}
		}
		finally
		{
			events_manager.youShouldKnow -= listen;
		}

		Assert.Equal(new[] { 90, -1, -2, 90, -3, -4, -5, -6, 90, -7, -8, -9, -10 }, fired);
		Assert.Equal(new[] { "Narrator line 90a", "Narrator line 90b", "Narrator line 90c" }, shown);
		int type;
		// After the third line the notification's type is stored as disabled, so further adds stay
		// silent.
		Assert.True(WorldState.Instance.GetIntState("notification_90_type", out type));
		Assert.Equal(notification_types.disabled, (notification_types)type);
	}
}
