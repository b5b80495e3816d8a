using UnityEngine;

public class achievement_manager_loader : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // TryInit does nothing once authentication is pending or has succeeded, so extra loaders
        // are harmless.
        ach_manager.Instance.TryInit();
    }
}
