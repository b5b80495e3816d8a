// Stand-in for the 2D Toolkit asset: tk2dTextMesh.
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	// The glyph box of the stand-in font, in mesh units at scale 1.
	private const float CharWidth = 8f;
	private const float LineHeight = 16f;

	private string _text = string.Empty;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public TextAnchor anchor;
	// The mesh shows at most this many characters.
	public int maxChars = 256;
	// With formatting on, lines wrap at wordWrapWidth (mesh units, 0 = no wrap).
	public bool formatting;
	public int wordWrapWidth;
	// When set, Commit takes the text from it.
	public Func<string> textFunc;
	// Turns a "#key" text into the phrase to show; the game's localization sets it.
	public static Func<string, string> Localize;

	/// <summary>The text the mesh shows since the last Commit.</summary>
	public string FormattedText { get; private set; }

	/// <summary>Setting the text directly drops a textFunc.</summary>
	public string text
	{
		get { return _text; }
		set { _text = value ?? string.Empty; textFunc = null; }
	}

	public void Commit()
	{
		if (textFunc != null)
			_text = textFunc() ?? string.Empty;
		FormattedText = Shown(_text);
	}

	private static string Shown(string str)
	{
		return (Localize != null && str.StartsWith("#")) ? Localize(str) : str;
	}

	public void SetTextAndCommit(string text)
	{
		this.text = text;
		Commit();
	}

	public void SetTextFuncAndCommit(Func<string> textFunc)
	{
		this.textFunc = textFunc;
		Commit();
	}

	public void MakePixelPerfect()
	{
		scale = Vector3.one;
	}

	/// <summary>
	/// Width and height of the mesh the string would make. Lines go down from the origin, so y is
	/// negative: (widest line, -line count) times the glyph box and the scale.
	/// </summary>
	public Vector2 GetMeshDimensionsForString(string str)
	{
		List<int> lines = LayOutLines(Shown(str ?? string.Empty));
		int widest = 0;
		foreach (int length in lines)
			widest = Mathf.Max(widest, length);
		return new Vector2(widest * CharWidth * scale.x, -lines.Count * LineHeight * scale.y);
	}

	// The character count of each line shown, after the maxChars cut and the word wrap.
	private List<int> LayOutLines(string str)
	{
		if (str.Length > maxChars)
			str = str.Substring(0, Mathf.Max(maxChars, 0));
		int wrapChars = (formatting && wordWrapWidth > 0) ? Mathf.Max(1, (int)(wordWrapWidth / CharWidth)) : int.MaxValue;
		List<int> lines = new List<int>();
		foreach (string line in str.Split('\n'))
		{
			int length = 0;
			foreach (string word in line.Split(' '))
			{
				int needed = (length == 0) ? word.Length : length + 1 + word.Length;
				if (length > 0 && needed > wrapChars)
				{
					lines.Add(length);
					length = word.Length;
				}
				else
				{
					length = needed;
				}
			}
			lines.Add(length);
		}
		return lines;
	}
}
