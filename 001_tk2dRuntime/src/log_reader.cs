/*
 * Shows a log in one panel: a title, an optional subtitle and a body. The background sliced sprite
 * is resized to the body's mesh height, and each line is placed down from its top edge. goAway
 * hides the panel by pushing it 5000 units back.
 */
using UnityEngine;

public class log_reader : MonoBehaviour
{
    tk2dSlicedSprite theBackground;
    public tk2dTextMesh logTitle, logSubTitle, logBody;
    private Vector3 parentPosition;

    void Awake()
    {
        theBackground = GetComponent<tk2dSlicedSprite>();
    }

    public void displayLog(string title, string message, int numberOfLines)
    {
        logTitle.text = title;
        logBody.text = message;
        logSubTitle.text = string.Empty;

        logTitle.Commit();
        logBody.Commit();
        logSubTitle.Commit(); 
        
        // Height is 35 plus the body height; a body 100 high gives 135, with the title at y 115
        // and the body at y 100.
        theBackground.dimensions = new Vector2(theBackground.dimensions.x, 35 + logBody.GetMeshDimensionsForString(logBody.text).y);

        logTitle.transform.localPosition = new Vector3(5, theBackground.dimensions.y - 20, -5);

        logBody.transform.localPosition = new Vector3(5, theBackground.dimensions.y - 35, -5);

	}

    public void displayLog(string title, string subtitle, string message, int numberOfLines)
    {

        logTitle.text = title;
        logSubTitle.text = subtitle;
        logBody.text = message;

        logTitle.Commit();
        logSubTitle.Commit();
        logBody.Commit();

        theBackground.dimensions = new Vector2(theBackground.dimensions.x, 75 + -1f * logBody.GetMeshDimensionsForString(logBody.text).y);
		
        logTitle.transform.localPosition = new Vector3(5, theBackground.dimensions.y - 20, -5);
		
        logSubTitle.transform.localPosition = new Vector3(5, theBackground.dimensions.y - 35, -5);
		
        logBody.transform.localPosition = new Vector3(5, theBackground.dimensions.y - 65, -5);
    }

	public void goAway()
	{
	    // log_PDA.Update rewrites localPosition with z 30 while a log is open, which brings the
	    // panel back.
	    transform.position += Vector3.back * 5000;
	}
}
