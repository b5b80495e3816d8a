using System.Text;
using UnityEngine;

/// <summary>
/// The minimap's copy of the objectives panel: each active chapter's name followed by its
/// objectives in progress.
/// </summary>
public class MinimapChapterDisplay_scr : MonoBehaviour
{
	public tk2dTextMesh Text;
	public int LineLength = 30;

	private StringBuilder lines = new StringBuilder();

	public void AddChapter(story_chapter chapter)
	{
		lines.AppendLine(localization.GetPhrase(chapter.name));
		foreach (story_objective obj in chapter.objectives)
		{
			if (obj.GetState() == storyStates.inprogress)
			{
				lines.AppendLine("- " + utils.makeParagraph(localization.GetPhrase(obj.description), LineLength).theParagraph);
			}
		}
		Text.text = lines.ToString();
		Text.Commit();
	}

	public void ResetDisplay()
	{
		lines.Length = 0;
		Text.text = string.Empty;
		Text.Commit();
	}
}
