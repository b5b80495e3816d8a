/*
 * Animate starts a coroutine that sets the tk2dSprite's uniform scale from Curve over Duration
 * seconds, timed with realtimeSinceStartup so it is independent of Time.timeScale.
 */
using UnityEngine;
using System.Collections;

public class SpriteScaler : MonoBehaviour {

	public AnimationCurve Curve;
    public float Duration = .1f;

    public void Animate()
    {
        StartCoroutine(Scaler());
    }

	IEnumerator Scaler () {
        float t = 0;
        float prevTime = Time.realtimeSinceStartup;
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        while(t <= 1)
        {
            float deltaTime = Time.realtimeSinceStartup - prevTime;
            prevTime = Time.realtimeSinceStartup;
            // With Duration 0.1 and a 0.02 s frame, t grows by 0.2; the loop stops once t exceeds
            // 1, so the last sample is slightly past 1.
            t += deltaTime / Duration;
            float scale = Curve.Evaluate(t);
            Debug.Log(t + ", " + scale);
            sprite.scale = new Vector3(scale,scale,scale);
            yield return null;
        }
	}
}
