/*
 * Slides and scales a minimap panel between a stored away pose and an active pose each time the
 * map-press event fires, with inPosition tracking which pose it is heading to. Listening is tied
 * to the enabled state, and Start captures the away pose from the authored transform.
 */
using UnityEngine;

public class minimapPanel : MonoBehaviour {
    public Vector3 activePosition;
    public Vector3 activeScale;

    private Vector3 awayPosition;
    private Vector3 awayScale;

    public float transitionTime;

    private bool inPosition;

    void OnEnable() {
        events_manager.onPlayerPressingMap += events_manager_onPlayerPressingMap;
    }

    void OnDisable() {
        events_manager.onPlayerPressingMap -= events_manager_onPlayerPressingMap;
    }

    void events_manager_onPlayerPressingMap() {
        if (!inPosition) {
            mapCalled();
        }
        else {
            mapReleased();
        }
    }

    void Start() {
        awayPosition = transform.localPosition;
        awayScale = transform.localScale;
        // Converted once here via utils.transformToOrtho; the converted value is what both the
        // move tween and snaptoArrival use.
        activePosition = utils.transformToOrtho(activePosition) ;
        // inPosition starts false, so this call starts no tween and the panel stays at its
        // authored pose.
        mapReleased();
    }

    void mapCalled() {
        if (!inPosition) {
            TweenEngine.Tween(TweenType.Move, gameObject, activePosition, transitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0, null, null, snaptoArrival);
            TweenEngine.Tween(TweenType.Scale, gameObject, activeScale, transitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0, null, null, null);
            inPosition = true;
        }
    }

    void mapReleased() {
        if (inPosition) {
            TweenEngine.Tween(TweenType.Move, gameObject, awayPosition, transitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0, null, null, null);
            TweenEngine.Tween(TweenType.Scale, gameObject, awayScale, transitionTime, TweenEaseType.Linear, TweenFlags.RelativeToParent | TweenFlags.UI, 0, null, null, null);
            inPosition = false;
        }
    }

    void snaptoArrival() {
        transform.localPosition = activePosition;
    }
}
