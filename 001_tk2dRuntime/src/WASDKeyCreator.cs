/*
 * Builds four keyboard key icons for up, down, left and right, with one KeyIconPrefab instance
 * under each anchor.
 */
using UnityEngine;

public class WASDKeyCreator : MonoBehaviour {
    public Transform KeyAnchorUp;
    public Transform KeyAnchorDown;
    public Transform KeyAnchorLeft;
    public Transform KeyAnchorRight;

    public GameObject KeyIconPrefab;

	// Use this for initialization
	void Start () {
        SetupKey(KeyAnchorUp, SupportedTutorialKeys.Up);
        SetupKey(KeyAnchorDown, SupportedTutorialKeys.Down);
        SetupKey(KeyAnchorLeft, SupportedTutorialKeys.Left);
        SetupKey(KeyAnchorRight, SupportedTutorialKeys.Right);
	}

    void SetupKey(Transform anchor, SupportedTutorialKeys key) {
        GameObject obj = Instantiate(KeyIconPrefab) as GameObject;
        obj.transform.parent = anchor;
        // Zeroing the local position after parenting centres the icon on its anchor.
        obj.transform.localPosition = Vector3.zero;
        KeyIconSet_scr iconset = obj.GetComponent<KeyIconSet_scr>();
        // Always uses keyboard-and-mouse icons, whatever the preferred control mode is.
        iconset.SetKey(key, DMInputControlMode.KBMouse);
    }
}
