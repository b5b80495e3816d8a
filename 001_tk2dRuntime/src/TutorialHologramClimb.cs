/*
 * Lays out a two-line climb tutorial of alternating text meshes and key icons, placing each
 * element's x after the previous one, then widens the background to fit the longer line. SetText
 * only turns the layout on. It does not run the base text and key setup, and it ignores both the
 * message and the key.
 */
using UnityEngine;

public class TutorialHologramClimb : TutorialHologram {
	public KeyIcon FirstJump;
	public KeyIcon FirstUp;
	public KeyIcon SecondJump;
	public KeyIcon SecondUp;

	public tk2dTextMesh FirstLineFirstText;
	public tk2dTextMesh FirstLineSecondText;
	public tk2dTextMesh SecondLineFirstText;
	public tk2dTextMesh SecondLineSecondText;
	public tk2dTextMesh SecondLineThirdText;
	
	public bool CanGo;

	public float TextMargin = 3;

	public override void SetText(string theMessage, SupportedTutorialKeys k)
	{
		CanGo = true;
	}
		
	// Update is called once per frame
	void Update () 
	{
		if(!CanGo) return;

		FirstLineFirstText.transform.localPosition = GiveNextPlace(FirstJump,FirstLineFirstText.transform.localPosition);
		// Icons are positioned by their centre, so placing one after text adds half the icon width
		// as extra margin.
		FirstUp.transform.localPosition = GiveNextPlace(FirstLineFirstText,FirstUp.transform.localPosition, FirstUp.BackgroundWidth() * 0.5f);
		FirstLineSecondText.transform.localPosition = GiveNextPlace(FirstUp,FirstLineSecondText.transform.localPosition);

		// The second line chains from SecondLineFirstText, whose own position is never changed
		// here, so it anchors that line.
		SecondJump.transform.localPosition = GiveNextPlace(SecondLineFirstText, SecondJump.transform.localPosition, SecondJump.BackgroundWidth() * 0.5f);
		SecondLineSecondText.transform.localPosition = GiveNextPlace(SecondJump, SecondLineSecondText.transform.localPosition);
		SecondUp.transform.localPosition = GiveNextPlace(SecondLineSecondText, SecondUp.transform.localPosition, SecondUp.BackgroundWidth() * 0.5f);
		SecondLineThirdText.transform.localPosition = GiveNextPlace(SecondUp, SecondLineThirdText.transform.localPosition);

		// The background width is the right edge of the wider line plus TextMargin on each side.
		DaddySprite.dimensions = new Vector2(Mathf.Max(ReturnFinalX(SecondLineThirdText),ReturnFinalX(FirstLineSecondText)) + TextMargin * 2, DaddySprite.dimensions.y);

	}

	private Vector3 GiveNextPlace(KeyIcon FromHere, Vector3 ForThisOne)
	{
		float Xpos = 0;
		// An icon at x 20 with width 30 and margin 3 puts the next element at 20 + 15 + 3 = 38.
		Xpos = FromHere.transform.localPosition.x + FromHere.BackgroundWidth() * 0.5f + TextMargin;
		return new Vector3(Xpos, ForThisOne.y, -1);
	}

	private Vector3 GiveNextPlace(tk2dTextMesh FromHere, Vector3 ForThisOne, float ExtraMargin)
	{
		return new Vector3 (FromHere.transform.localPosition.x + FromHere.GetMeshDimensionsForString(FromHere.text).x + TextMargin + ExtraMargin, ForThisOne.y, -1);
	}

	private float ReturnFinalX(tk2dTextMesh One)
	{
		float Xpos = 0;
		Xpos = One.GetMeshDimensionsForString(One.text).x +  One.transform.localPosition.x + TextMargin;
		return Xpos;
	}

}
