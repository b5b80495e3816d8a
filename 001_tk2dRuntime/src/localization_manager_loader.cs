/*
 * Calls the localization singleton's TryInit once, when this component starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class localization_manager_loader : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        localization.Instance.TryInit();
    }
}
