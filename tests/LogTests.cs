/*
 * Tests reading logs at a terminal. The fixture builds the log storage, the UI and fade cameras,
 * and a tagged log reader with title, owner and body text meshes. Player builds the tagged player
 * with an inventory and the manager that saves it, and Terminal builds a usable log_PDA for one
 * code. Tests use the terminal and check the inventory's logs, the reader's text, the access
 * message that switches between open and close, and the collected_logs string in world state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LogTests
{
	readonly string dir = Scene.New();
	readonly log_reader reader;

	public LogTests()
	{
		// The logs list is static, so it is cleared here to keep one test's logs out of the next.
		log_storage.logs.Clear();
		Scene.Add<log_storage>("SceneManagers");
		Scene.Add<Camera>("UICamera", "UICamera");
		Scene.Add<FadeSystem>("FadeCamera", "FadeCamera");
		var readerObject = new GameObject("LogReader");
		readerObject.tag = "logReader";
		readerObject.AddComponent<tk2dSlicedSprite>();
		reader = readerObject.AddComponent<log_reader>();
		reader.logTitle = Scene.Add<tk2dTextMesh>("Title");
		reader.logSubTitle = Scene.Add<tk2dTextMesh>("Owner");
		reader.logBody = Scene.Add<tk2dTextMesh>("Body");
	}

	// The player as the level spawns it, with the manager that saves and restores its inventory.
	static Inventory Player()
	{
		var player = new GameObject("Player");
		// Built inactive and activated after all parts are added; the shoulder and head are
		// separate tagged objects, not children of the player.
		player.SetActive(false);
		player.tag = "thePlayer";
		new GameObject("Shoulder").tag = "shoulderPivot";
		new GameObject("Head").tag = "Head";
		player.AddComponent<DamageableEntity>();
		var inventory = player.AddComponent<Inventory>();
		player.AddComponent<Player>();
		player.AddComponent<scr_PlayerManager>();
		player.SetActive(true);
		return inventory;
	}

	static log_PDA Terminal(int code)
	{
		var go = new GameObject("LogTerminal" + code);
		go.AddComponent<DMObjectAccess>();
		var pda = go.AddComponent<log_PDA>();
		pda.logCode = code;
		go.AddComponent<DMObjectReceiver>();
		return pda;
	}

	[Fact]
	public void UsingALogTerminalShowsTheLogsPhrasesAndTheSaveHoldsIt()
	{
		var inventory = Player();
		var terminal = Terminal(3);
		Scene.Frames(1);

		Scene.Use(terminal);

		Assert.Equal(3, inventory.GetAllLogs().Single().LogID);
		Assert.Equal("Log 3 title", reader.logTitle.FormattedText);
		Assert.Equal("Log 3 owner", reader.logSubTitle.FormattedText);
		Assert.Equal("Log 3 text", reader.logBody.FormattedText);
		WorldState.Instance.FirePreSave();
		string saved;
		Assert.True(WorldState.Instance.GetStringState("collected_logs", out saved));
		// Collected logs are saved as ids each followed by a comma, so the one log 3 gives "3,".
		Assert.Equal("3,", saved);
	}

	[Fact]
	public void UsingTheTerminalAgainClosesTheReaderAndReopeningAddsNoSecondCopy()
	{
		var inventory = Player();
		var terminal = Terminal(3);
		var access = terminal.GetComponent<DMObjectAccess>();
		Scene.Frames(1);

		Scene.Use(terminal);
		Assert.Equal("#close_log", access.Message);
		Scene.Use(terminal);
		Assert.Equal("#log_3_title", access.Message);
		// The closed reader sits at a z of -5000 or below.
		Assert.True(reader.transform.position.z <= -5000);
		// The third use opens the log again but adds no second copy.
		Scene.Use(terminal);

		Assert.Single(inventory.GetAllLogs());
	}

	[Fact]
	public void WalkingAwayFromAnOpenLogClosesIt()
	{
		var inventory = Player();
		var terminal = Terminal(5);
		Scene.Frames(1);
		events_manager.playerSetupComplete(inventory.gameObject);
		Scene.Use(terminal);
		Scene.Frames(1);
		Assert.Equal("#close_log", terminal.GetComponent<DMObjectAccess>().Message);

		// Six units from the terminal is far enough for the open log to close within one frame,
		// and the message goes back to the title key.
		inventory.transform.position = new Vector3(6, 0, 0);
		Scene.Frames(1);

		Assert.Equal("#log_5_title", terminal.GetComponent<DMObjectAccess>().Message);
	}

	[Fact]
	public void SavedLogsComeBackIntoTheInventoryOfTheNextPlayer()
	{
		// Two ids in the saved string give two logs, in the same order.
		WorldState.Instance.SaveStringState("collected_logs", "3,7,");
		var inventory = Player();
		Scene.Frames(1);

		Assert.Equal(new[] { 3, 7 }, inventory.GetAllLogs().Select(x => x.LogID));
	}
}
