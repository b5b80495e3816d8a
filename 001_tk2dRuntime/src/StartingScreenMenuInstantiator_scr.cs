/*
 * Only in the scene whose build index equals IndexToLoadAt, it spawns a prefab as a child, placed
 * at a local offset and rotated. It then listens to a MenusMovementController found on this object
 * or its children. Each move event tweens the spawned object along world X by XOffset over the
 * given transition time, opposite to the menu direction. The handler is removed on destroy.
 */
using UnityEngine;


public class StartingScreenMenuInstantiator_scr : MonoBehaviour {

    public GameObject SceneToLoadPrefab;
    private GameObject LoadedScene;
    public Vector3 SceneInitialOffset;
    public Vector3 SceneInitialRotation;
    public int IndexToLoadAt = 1;


    private MenusMovementController conti;
    public float XOffset = 2f;
    public float YOffset = 2f;


    void Start() {
        // In any other scene LoadedScene and conti stay null, and OnDestroy's null check skips
        // unsubscribing.
        if (Application.loadedLevel == IndexToLoadAt) {
            //instantiate object with principal input parameters.
            LoadedScene = (GameObject)Instantiate(SceneToLoadPrefab);

            LoadedScene.transform.parent = transform;
            LoadedScene.transform.localPosition = SceneInitialOffset;
            // Rotate turns the object relative to its current rotation by these Euler angles, in
            // its own local space.
            LoadedScene.transform.Rotate(SceneInitialRotation);

            // The search covers this object and its children, which now include the spawned
            // prefab.
            conti = GetComponentInChildren<MenusMovementController>();
            conti.MovingNow += conti_MovingNow;
        }
    }

    /// <summary>
    /// Directions other than left and right are ignored.
    /// </summary>
    private void conti_MovingNow(MenuMovementDirection newDirection,float transitionTime) {

        switch (newDirection) {
            case MenuMovementDirection.right:
                // Moving right shifts the scene left: from x = 5 with XOffset 2 it tweens to x =
                // 3, and y and z stay the same.
                TweenEngine.Tween(TweenType.Move, LoadedScene, new Vector3(LoadedScene.transform.position.x - XOffset, LoadedScene.transform.position.y, LoadedScene.transform.position.z), transitionTime, TweenEaseType.Linear, TweenFlags.None, 0f, null, null, null);
                break;


            case MenuMovementDirection.left:
                TweenEngine.Tween(TweenType.Move, LoadedScene, new Vector3(LoadedScene.transform.position.x + XOffset, LoadedScene.transform.position.y, LoadedScene.transform.position.z), transitionTime, TweenEaseType.Linear, TweenFlags.None, 0f, null, null, null);
                break;

        }
    }
    
    void OnDestroy()
    {
        if (conti != null)
        {
            conti.MovingNow -= conti_MovingNow;
        }

    }
}
