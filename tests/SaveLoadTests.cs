/*
 * Tests the save system against files in a fresh data folder per test. Each instance resets the
 * scene, adds the save manager and a blurred main camera, and runs one frame. The tests cover
 * several things: a full save, list, load and delete cycle through WorldState and its events; the
 * byte layout of a save; loading a BinaryFormatter file; header reading on bad files; the order of
 * the save list; and the default name for a new save.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	/// <summary>
	/// Field initializers run before the constructor body, so the scene and its data folder are
	/// reset before the save manager is added; saves land directly in this folder.
	/// </summary>
	readonly string dir = Scene.New();

	public SaveLoadTests()
	{
		Scene.SaveManager();
		PlayerLoop.Frame(0.02f);
	}

	/// <summary>
	/// For example, "slot1" maps to dir/slot1.sav, with its thumbnail beside it as slot1.png.
	/// </summary>
	string SavePath(string name)
	{
		return Path.Combine(dir, name + ".sav");
	}

	[Fact]
	public void SaveListLoadAndDeleteGoThroughWorldState()
	{
		story_storage.SetCurrentChapterName("#chapter3");
		WorldState.Instance.SaveStringState("level", "level_01-1");
		// WorldState.Instance and events_manager are static, so these handlers outlive the test
		// unless the finally block removes them, even when an assert fails.
		WorldState.WorldStateEventDelegate preSave = () => WorldState.Instance.SaveFloatState("playerhealth", 42.5f);
		int postLoads = 0;
		WorldState.WorldStateEventDelegate postLoad = () => postLoads++;
		string loadedLevel = null;
		events_manager.levelOperation onLoad = x => loadedLevel = x;
		WorldState.Instance.PreSave += preSave;
		WorldState.Instance.PostLoad += postLoad;
		events_manager.loadLevelNormally += onLoad;
		try
		{
			scr_LoadSaveManager.Save("slot1", "My Save");
			Assert.True(File.Exists(SavePath("slot1")));
			Assert.True(File.Exists(Path.Combine(dir, "slot1.png")));

			var info = Assert.Single(scr_LoadSaveManager.GetSortedSaveList());
			Assert.Equal("slot1", info.SaveName);
			Assert.Equal("My Save", info.Header.SaveName);
			Assert.Equal("#chapter3", info.Header.Chapter);

			// The stale flag is written after the save, so its absence after Load shows that
			// loading replaces the world state rather than merging into it.
			WorldState.Instance.Clear();
			WorldState.Instance.SaveBoolState("stale", true);
			scr_LoadSaveManager.Load("slot1");

			bool stale;
			float health;
			Assert.False(WorldState.Instance.GetBoolState("stale", out stale));
			Assert.True(WorldState.Instance.GetFloatState("playerhealth", out health));
			Assert.Equal(42.5f, health);
			Assert.Equal(1, postLoads);
			// Load passes the level name stored under "level" to events_manager.loadLevelNormally.
			Assert.Equal("level_01-1", loadedLevel);

			// Delete removes the save but keeps its thumbnail.
			Assert.True(scr_LoadSaveManager.Delete("slot1"));
			Assert.False(scr_LoadSaveManager.HasAnySaveFiles());
			Assert.True(File.Exists(Path.Combine(dir, "slot1.png")));
			// The file is already gone, so a second Delete reports false.
			Assert.False(scr_LoadSaveManager.Delete("slot1"));
		}
		finally
		{
			WorldState.Instance.PreSave -= preSave;
			WorldState.Instance.PostLoad -= postLoad;
			events_manager.loadLevelNormally -= onLoad;
		}
	}

	[Fact]
	public void SaveFileIsMagicThenBase128HeaderThenFixed32WorldData()
	{
		// The int 7 is expected back as the string "7", so WorldData holds every value as text.
		WorldState.Instance.SaveIntState("scrap", 7);
		scr_LoadSaveManager.Save("framed");

		using (var file = File.OpenRead(SavePath("framed")))
		{
			var magic = new byte[6];
			file.Read(magic, 0, 6);
			Assert.Equal("DMSAVE", Encoding.ASCII.GetString(magic));
			var header = ProtoBuf.Serializer.DeserializeWithLengthPrefix<SaveFileHeader>(file, ProtoBuf.PrefixStyle.Base128);
			Assert.Equal(2, header.SaveVersion);
			var data = ProtoBuf.Serializer.DeserializeWithLengthPrefix<WorldData>(file, ProtoBuf.PrefixStyle.Fixed32);
			Assert.Equal("7", data.Data["scrap"]);
			// Nothing may follow the world data in the file.
			Assert.Equal(file.Length, file.Position);
		}
	}

	// Names the game's types as the engine's build of the game does: in the assembly Assembly-CSharp.
	class EngineAssemblyNames : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// Only WorldData is given the engine's assembly name; a null name for any other type, and
		/// the null type name, leave the formatter's own naming.
		/// </summary>
		public override void BindToName(System.Type type, out string assemblyName, out string typeName)
		{
			assemblyName = type == typeof(WorldData) ? "Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null" : null;
			typeName = null;
		}

		public override System.Type BindToType(string assemblyName, string typeName)
		{
			return null;
		}
	}

	[Fact]
	public void LegacySaveWrittenByTheEngineLoads()
	{
		// This file has no DMSAVE magic and no length prefixes, so Load must recognise a bare
		// BinaryFormatter stream.
		var old = new WorldData();
		old.Data["scrap"] = "7";
		using (var file = File.Create(SavePath("legacy")))
			new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new EngineAssemblyNames() }.Serialize(file, old);

		scr_LoadSaveManager.Load("legacy");

		int scrap;
		Assert.True(WorldState.Instance.GetIntState("scrap", out scrap));
		Assert.Equal(7, scrap);
	}

	[Fact]
	public void ShortOrForeignFileGivesNoHeader()
	{
		// "DMS" is shorter than the six-byte magic; "NOTASAVEFILE" is long enough but has the
		// wrong prefix.
		File.WriteAllText(SavePath("short"), "DMS");
		File.WriteAllText(SavePath("foreign"), "NOTASAVEFILE");

		Assert.Null(scr_LoadSaveManager.GetSaveHeader("short"));
		Assert.Null(scr_LoadSaveManager.GetSaveHeader("foreign"));
	}

	[Fact]
	public void ListPutsAutosaveFirstThenNewestFirst()
	{
		scr_LoadSaveManager.Save("older");
		// The autosave is written between the other two, yet it is listed first.
		scr_LoadSaveManager.Save(scr_LoadSaveManager.AutosaveSaveFile);
		scr_LoadSaveManager.Save("newer");
		// A file without a header counts as saved at the Unix epoch.
		File.WriteAllText(SavePath("foreign"), "NOTASAVEFILE");

		var names = scr_LoadSaveManager.GetSortedSaveList().Select(x => x.SaveName).ToArray();

		// Files without a header sort last because their epoch time is older than any real save.
		Assert.Equal(new[] { "autosave", "newer", "older", "foreign" }, names);
	}

	[Fact]
	public void DefaultNewSaveNameJoinsChapterWordsAndNumbersATakenName()
	{
		story_storage.SetCurrentChapterName("#chapter12");
		// "#chapter12" becomes "Chapter12"; once a file of that name exists, even an empty one,
		// the suffix -1 is added.
		Assert.Equal("Chapter12", scr_LoadSaveManager.GetDefaultNewSaveName());

		File.WriteAllText(SavePath("Chapter12"), string.Empty);
		Assert.Equal("Chapter12-1", scr_LoadSaveManager.GetDefaultNewSaveName());
	}
}
