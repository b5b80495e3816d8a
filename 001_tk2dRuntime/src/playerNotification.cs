/*
 * Shows a floating text notification: RiseLikeAPhoenix places and reveals the text, Update drifts
 * it by MoveBy per second while it is visible, and two coroutines fade it and then hide it.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(spriteTextFader))]
[RequireComponent(typeof(tk2dTextMesh))]
public class playerNotification : MonoBehaviour {
    public Vector3 MoveBy;
    public float MoveDuration;
    public float FadeTime;

    private spriteTextFader spriteFader;
    private tk2dTextMesh spriteMesh;


    void Awake() {
        spriteFader = GetComponent<spriteTextFader>() as spriteTextFader;
        spriteMesh = GetComponent<tk2dTextMesh>() as tk2dTextMesh;
    }

    void Update() {
        if (spriteMesh.renderer.enabled == true) {
            transform.Translate(MoveBy * Time.deltaTime);
        }
    }

    public void RiseLikeAPhoenix(Vector3 thisPosition, string thisText) {
        transform.position = thisPosition;
        spriteMesh.MakePixelPerfect();
        // Resetting alpha to 1 makes text faded by an earlier call visible again.
        utils.setSpriteTextAlpha(spriteMesh, 1);
        spriteMesh.text = thisText;
        spriteMesh.Commit();
        spriteMesh.renderer.enabled = true;

        // The fade starts FadeTime before the end; e.g. MoveDuration 2 and FadeTime 0.5 start the
        // fade at 1.5 s, and the text hides at 2 s.
        StartCoroutine(fadeInTime(MoveDuration - FadeTime, spriteMesh));
        StartCoroutine(cleanUpNow(MoveDuration, spriteMesh));
    }

    IEnumerator fadeInTime(float thisLong, tk2dTextMesh thisMesh) {
        yield return new WaitForSeconds(thisLong);
        thisMesh.gameObject.GetComponent<spriteTextFader>().fadeSpriteOut(FadeTime);
    }

    IEnumerator cleanUpNow(float thislong, tk2dTextMesh thisMesh) {
        yield return new WaitForSeconds(thislong);
        spriteMesh.renderer.enabled = false;
    }
}
