/*
 * Manages save files in Application.persistentDataPath: it picks default names, lists and sorts
 * saves, reads headers, loads, saves and deletes. Start stores the component in the static
 * Instance and creates the binary serializer pair, so the static Load and Save calls only work
 * after Start has run. Saving fires WorldState's pre-save hook, writes WorldData through the
 * serializer, then renders a PNG thumbnail next to the save. Loading clears WorldState, reads the
 * file into it, fires the post-load hook, then opens the level stored under the "level" key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;

public class scr_LoadSaveManager : MonoBehaviour {
	public const string AutosaveSaveFile = "autosave";

	private const string SaveGameExtension = ".sav";
	/// <summary>
	/// Thumbnail size; its width and height set both the render texture and the area read back from
	/// it.
	/// </summary>
	public static readonly Rect SaveScreenshotSize = new Rect(0, 0, 300, 168);

	private ISerializer serializer;
	private IDeserializer deserializer;

	/// <summary>
	/// Assigned in Start; Load and Save dereference it, so calling them earlier fails.
	/// </summary>
	public static scr_LoadSaveManager Instance;

	void Start() {
		Instance = this;

		serializer = new BinarySerializer();
		deserializer = new BinaryDeserializer();
	}

	/// <summary>
	/// Starts from the first 13 characters of the localized chapter name, uppercases the first
	/// letter, and removes spaces while uppercasing the letter after each one, so "the dark forest"
	/// becomes "the dark fore" and then "TheDarkFore". If that name is taken, it tries "-1" to
	/// "-99", then two-letter suffixes. It returns an empty string when no free name is found.
	/// </summary>
	public static string GetDefaultNewSaveName() {
		bool isUnique = false;

		StringBuilder sbSaveName = new StringBuilder();
		var chapterPhrase = localization.GetPhrase(story_storage.GetCurrentChapterName());
		sbSaveName.Append(chapterPhrase.Substring(0, Mathf.Min(chapterPhrase.Length, 13)));
		if (sbSaveName.Length > 0) {
			sbSaveName[0] = char.ToUpperInvariant(sbSaveName[0]);
		}
		for (int i = 0; i < sbSaveName.Length; ++i) {
			if (sbSaveName[i] == ' ') {
				sbSaveName.Remove(i, 1);
				// After Remove, the next character has moved into index i; the check skips this
				// when the space was the last character.
				if (i < sbSaveName.Length) {
					sbSaveName[i] = char.ToUpperInvariant(sbSaveName[i]);
				}
			}
		}

		if (!HasSaveFile(sbSaveName.ToString())) {
			isUnique = true;
		} else {
			sbSaveName.Append('-');
			// Marks the end of "Name-" so each attempt truncates back to it before adding a new
			// suffix.
			int len = sbSaveName.Length;
			for (int i = 1; i < 100; ++i) {
				sbSaveName.Length = len;
				sbSaveName.Append(i.ToString());
				if (!HasSaveFile(sbSaveName.ToString())) {
					isUnique = true;
					break;
				}
			}

			if (!isUnique) {
				for (char c1 = 'A'; c1 <= 'Z'; ++c1) {
					for (char c2 = 'A'; c2 <= 'Z'; ++c2) {
						sbSaveName.Length = len;
						sbSaveName.Append(c1);
						sbSaveName.Append(c2);

						if (!HasSaveFile(sbSaveName.ToString())) {
							isUnique = true;
							break;
						}
					}
				}
			}
		}

		if (!isUnique) {
			return string.Empty;
		}

		return sbSaveName.ToString();
	}

	private static string GetAbsoluteSavePath(string savename) {
		if (!savename.EndsWith(SaveGameExtension)) {
			savename += SaveGameExtension;
		}

		return Path.Combine(Application.persistentDataPath, savename);
	}

	public static string GetSaveScreenshotPath(string savename) {
		// Strips ".sav", so "slot1" and "slot1.sav" both map to "slot1.png".
		string screenshotFilename = (savename.EndsWith(SaveGameExtension) ? savename.Substring(0, savename.Length - SaveGameExtension.Length): savename) + ".png";
		return Path.Combine(Application.persistentDataPath, screenshotFilename);
	}

	public static bool HasAnySaveFiles() {
		return Directory.GetFiles(Application.persistentDataPath, "*" + SaveGameExtension).Any();
	}

	public static bool HasSaveFile(string savename) {
		return File.Exists(GetAbsoluteSavePath(savename));
	}

	public class SaveInfo {
		public readonly string SaveName;
		public readonly SaveFileHeader Header;

		public SaveInfo(string saveName, SaveFileHeader header) {
			this.SaveName = saveName;
			this.Header = header;
		}

		public override string ToString() {
			// A missing header falls back to the Unix epoch for the date and to the file name for
			// display.
			var lastSaveTime = Header != null ? Header.LastSaveTime : utils.Time.UnixEpoch;
			var displayName = this.Header != null && !string.IsNullOrEmpty(this.Header.SaveName) ? this.Header.SaveName : this.SaveName;
			return string.Format(localization.GetPhrase("#SaveGameName"), displayName, lastSaveTime.ToLocalTime().ToShortDateString());
		}
	}

	public static ReadOnlyCollection<SaveInfo> GetSortedSaveList() {
		var list = new List<SaveInfo>();
		var saveFiles = Directory.GetFiles(Application.persistentDataPath, "*" + SaveGameExtension);
		foreach (var saveFile in saveFiles) {
			list.Add(new SaveInfo(Path.GetFileNameWithoutExtension(saveFile), GetSaveHeader(saveFile)));
		}

		// Newest first by the header's save time; saves without a header get the epoch and sort
		// last. The autosave is then moved to the front whatever its time.
		list = list.OrderByDescending(x => x.Header == null ? utils.Time.UnixEpoch : x.Header.LastSaveTime).ToList();
		int autoSaveIndex = list.FindIndex(x => x.SaveName == AutosaveSaveFile);
		if (autoSaveIndex > -1) {
			var autosave = list[autoSaveIndex];
			list.RemoveAt(autoSaveIndex);
			list.Insert(0, autosave);
		}

		return new ReadOnlyCollection<SaveInfo>(list);
	}

	public static SaveFileHeader GetSaveHeader(string saveName) {
		var fullPath = GetAbsoluteSavePath(saveName);

		if (!File.Exists(fullPath)) {
			return null;
		}

		// The expected layout is the ASCII prefix "DMSAVE" followed by a protobuf SaveFileHeader
		// with a base-128 length prefix; shorter files or a different prefix return null.
		using (FileStream fileStream = File.Open(fullPath, FileMode.Open)) {
			byte[] magicBytes = new byte["DMSAVE".Length];
			if (fileStream.Length >= "DMSAVE".Length) {
				fileStream.Read(magicBytes, 0, "DMSAVE".Length);
				if (magicBytes.SequenceEqual(System.Text.Encoding.ASCII.GetBytes("DMSAVE"))) {
					return ProtoBuf.Serializer.DeserializeWithLengthPrefix<SaveFileHeader>(fileStream, ProtoBuf.PrefixStyle.Base128);
				}
			}
		}

		return null;
	}


	public static void LoadLatestSave() {
		// Picks by the file system's last-write time, not the header time; First throws when no
		// .sav file exists.
		var latestSaveName = Path.GetFileName(Directory.GetFiles(Application.persistentDataPath, "*.sav").OrderByDescending(x => File.GetLastWriteTime(x)).First());
		scr_LoadSaveManager.Load(latestSaveName);
	}

	public static void Load(string savename) {
		Instance._Load(savename);
	}

	private void _Load(string savename) {
		if (!savename.EndsWith(SaveGameExtension)) {
			savename += SaveGameExtension;
		}

		// Clearing first keeps earlier state from mixing with the loaded data; FirePostLoad runs
		// only after the read has finished.
		WorldState.Instance.Clear();
		this.deserializer.ReadState(WorldState.Instance, savename);
		WorldState.Instance.FirePostLoad();

		string levelName;
		if (WorldState.Instance.GetStringState("level", out levelName)) {
			events_manager.justLoadThisLevel(levelName);
		}
	}

	public static void Save(string savename) {
		Save(savename, savename);
	}
	
	public static void Save(string savename, string displayName) {
		Instance._Save(savename, displayName);
	}

	private void _Save(string savename, string displayName) {
		if (!savename.EndsWith(SaveGameExtension)) {
			savename += SaveGameExtension;
		}

		// Pre-save listeners run first so that WorldData is current when it is written.
		WorldState.Instance.FirePreSave();
		this.serializer.WriteState(WorldState.Instance.WorldData, savename, displayName);

		TakeSaveScreenshot(savename);
	}

	private void TakeSaveScreenshot(string savename) {
		Camera cam = Camera.main;
		// Needs a main camera with a BlurEffect; the blur is turned off for the render and
		// restored to its earlier state at the end.
		var blurScript = cam.GetComponent<BlurEffect>();
		var wasBlurScriptEnabled = blurScript.enabled;
		blurScript.enabled = false;

		RenderTexture rt = RenderTexture.GetTemporary((int)SaveScreenshotSize.width, (int)SaveScreenshotSize.height, 24);
		RenderTexture.active = rt;

		cam.targetTexture = rt;
		cam.Render();
		// Clearing targetTexture sends the camera's output back to the screen.
		cam.targetTexture = null;

		var width = (int)SaveScreenshotSize.width;
		var height = (int)SaveScreenshotSize.height;
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);

		// Reads the full 300x168 render texture into the texture from the active render texture.
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		RenderTexture.active = null;

		var bytes = tex.EncodeToPNG();
		File.WriteAllBytes(GetSaveScreenshotPath(savename), bytes);

		// Releasing the temporary texture and destroying the Texture2D stops each save from
		// leaving GPU or texture memory allocated.
		RenderTexture.ReleaseTemporary(rt);
		UnityEngine.Object.DestroyObject(tex);
		blurScript.enabled = wasBlurScriptEnabled;
	}

	/// <summary>
	/// Returns false when the file is missing or File.Delete throws; only the .sav file is deleted.
	/// </summary>
	public static bool Delete(string savename) {
		var fullPath = GetAbsoluteSavePath(savename);

		if (!File.Exists(fullPath)) {
			return false;
		}

		try {
			File.Delete(fullPath);
		} catch {
			return false;
		}

		return true;
	}
}
