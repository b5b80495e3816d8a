using System.Reflection;
using UnityEngine;
using Xunit;

public class CreditsTests
{
	// GUI.Label draws nothing on the stand-in, so the text's top edge is read where OnGUI takes it.
	static float Top(Credits credits)
	{
		return (float)typeof(Credits).GetField("offset", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(credits);
	}

	[Fact]
	public void TextScrollsUpOnRealTimeOffTheTopAndRestartsWhenShownAgain()
	{
		Scene.New();
		Game.SetPauseState(Game.State.PausedForUI);
		var credits = Scene.Add<Credits>("CreditsTab");
		float start = Screen.height + 600;

		Scene.Frames(50);
		Assert.Equal(start - 62, Top(credits), 2);

		// Nothing ends the scroll: the text keeps going up past the top of the screen.
		Scene.Frames(3000);
		Assert.Equal(start - 62 * 61, Top(credits), 1);

		credits.enabled = false;
		credits.enabled = true;
		Assert.Equal(start, Top(credits));
	}
}
