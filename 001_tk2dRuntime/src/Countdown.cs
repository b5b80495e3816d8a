/*
 * Shows a 3-2-1 countdown on a text mesh each time the player-death event fires, and keeps the
 * text hidden at other times. The coroutine counts three seconds down by frame time and swaps the
 * digit as each whole second is crossed.
 */
using UnityEngine;
using System.Collections;

public class Countdown : MonoBehaviour {
  public tk2dTextMesh text;
  public float InitialScale = 1f;
  public float ScaleIncrease = 0.1f;

  IEnumerator Count() {
    text.renderer.enabled = true;
    float t = 3f;
    float s = InitialScale;
    bool one = false;
    bool two = false;
    bool three = false;


    while (t > 0) {
      // t starts at exactly 3, so "3" is set only on the second frame, after one deltaTime has
      // been subtracted.
      if (!three && t < 3) {
        three = true;
        text.text = "3";
        s = InitialScale;
      }
      if (!two && t < 2) {
        two = true;
        text.text = "2";
        s = InitialScale;
      }
      if (!one && t < 1) {
        one = true;
        text.text = "1";
        s = InitialScale;
      }
      text.scale = new Vector3(s, s, s);
      text.Commit();

      t -= Time.deltaTime;
      // Scale grows by ScaleIncrease per frame, not per second, and is reset to InitialScale at
      // each new digit.
      s += ScaleIncrease;

      yield return null;
    }

    text.renderer.enabled = false;
  }

  void Start() {
    events_manager.onPlayerDeath += events_manager_onPlayerDeath;
    text.renderer.enabled = false;
  }

  void OnDestroy() {
    events_manager.onPlayerDeath -= events_manager_onPlayerDeath;
  }

  void events_manager_onPlayerDeath(GameObject thisPlayer) {
    StartCoroutine(Count());
  }
}
