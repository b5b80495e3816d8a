/*
 * Pulses a tk2dSprite's colour back and forth between its starting colour and TargetColor, with
 * each leg taking TransitionTime seconds.
 */
using UnityEngine;
using System.Collections;

public class TK2DSpriteColourLerp : MonoBehaviour {
    public Color TargetColor;
    Color OriginalColor;
    public float TransitionTime;

    private tk2dSprite sprite;


    // Use this for initialization
    void Start() {
        sprite = GetComponent<tk2dSprite>();
        OriginalColor = sprite.color;
        StartCoroutine(LerpSwapper(OriginalColor, TargetColor, TransitionTime));
    }

    private IEnumerator LerpSwapper(Color start, Color end, float timer) {
        float timerz = 1f / timer;
        float tick = 0;

        float startTime = Time.realtimeSinceStartup;
        while (tick < 1) {
            // Adds the real seconds since the last frame divided by the leg time, so timeScale has
            // no effect; with 2 s and a 0.1 s frame, tick grows by 0.05.
            tick += timerz * (Time.realtimeSinceStartup - startTime);
            sprite.color = Color.Lerp(start, end, tick);
            startTime = Time.realtimeSinceStartup;
            yield return null;
        }

        StartCoroutine(LerpSwapper(end, start, timer));
    }
}
