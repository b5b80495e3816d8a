/*
 * Shows one line of text on the attached text mesh for a set time, then clears it. On start it
 * shows testString for the default displayTime.
 */
using UnityEngine;

public class DMNarratorDisplay : MonoBehaviour
{
  tk2dTextMesh theText;
  public float displayTime = 2f;

  float displayTimer;
  public string testString;

  void Start()
  {
    theText = GetComponent<tk2dTextMesh>();
    turnLineOff();
    processNewLine(testString, 0);
  }

  void Update()
  {
    if(displayTimer > 0)
    {
      displayTimer -= Time.deltaTime;
    }
    else
    {
      // Once the timer runs out, the text is cleared and committed again every frame.
      turnLineOff();
    }
  }

  void processNewLine(string thisString, float thisDuration)
  {
    // A duration of zero or less falls back to displayTime.
    if(thisDuration > 0) 
    {
      displayTimer = thisDuration;
    }
    else
    {
      displayTimer = displayTime;
    }

    theText.text = thisString;
    theText.Commit();
  }

  void turnLineOff()
  {
    theText.text = string.Empty;
    theText.Commit();
  }
}
