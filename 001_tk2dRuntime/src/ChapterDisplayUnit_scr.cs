using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One chapter in the objectives panel: its name and its objectives in progress, on a background
/// that grows with the wrapped lines.
/// </summary>
public class ChapterDisplayUnit_scr : MonoBehaviour
{
	public tk2dTextMesh ChapterName;
	public tk2dTextMesh ObjectivesText;
	public tk2dSlicedSprite Background;

	public int HeaderHeight = 58;
	public int LineHeight = 24;
	public int LineLength = 40;

	/// <summary>
	/// Returns the height the unit now takes, e.g. 58 + 3 lines of 24 = 130.
	/// </summary>
	public int ConfigureContents(story_chapter chapter)
	{
		ChapterName.text = chapter.name;
		ChapterName.Commit();

		List<string> lines = new List<string>();
		int lineCount = 0;
		foreach (story_objective obj in chapter.objectives)
		{
			if (obj.GetState() == storyStates.inprogress)
			{
				paragraph p = utils.makeParagraph(localization.GetPhrase(obj.description), LineLength);
				lines.Add(p.theParagraph);
				lineCount += p.numberOfLines;
			}
		}
		ObjectivesText.text = string.Join("\n", lines.ToArray());
		ObjectivesText.Commit();

		int height = HeaderHeight + lineCount * LineHeight;
		Background.dimensions = new Vector2(Background.dimensions.x, height);
		return height;
	}
}
