/*
 * Checks the localization lookup: after a loader component is added and one frame runs, English is
 * the current language and keys give their phrases, while a key that is not present comes back
 * unchanged.
 */
using UnityEngine;
using Xunit;

public class LocalizationTests
{
	public LocalizationTests()
	{
		Scene.New();
	}

	[Fact]
	public void LoaderOnAGameObjectMakesKeysGiveTheirText()
	{
		new GameObject("Localization").AddComponent<localization_manager_loader>();
		PlayerLoop.Frame(0.02f);

		Assert.Equal(SystemLanguage.English, localization.GetCurrentLanguage());
		Assert.True(localization.PhraseExists("#Options_On"));
		Assert.Equal("On", localization.GetPhrase("#Options_On"));

		// A text mesh given a key shows its phrase.
		var label = Scene.Add<tk2dTextMesh>("Label");
		utils.setTextMeshText(label, "#Options_On");
		Assert.Equal("On", label.FormattedText);
	}

	[Fact]
	public void MissingKeyIsGivenBackUnchanged()
	{
		Assert.False(localization.PhraseExists("#Key_Pad Back"));
		Assert.Equal("#Key_Pad Back", localization.GetPhrase("#Key_Pad Back"));
	}
}
