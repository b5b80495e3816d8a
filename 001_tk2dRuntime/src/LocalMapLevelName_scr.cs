/*
 * Puts the name utils returns for the loaded scene into the attached tk2d text mesh at start.
 */
using UnityEngine;

public class LocalMapLevelName_scr : MonoBehaviour {

    private tk2dTextMesh text;

    // Use this for initialization
    void Start()
    {
		text = GetComponent<tk2dTextMesh>();
		text.text = utils.ReturnLevelName(Application.loadedLevelName);
        text.Commit();
    }
}
