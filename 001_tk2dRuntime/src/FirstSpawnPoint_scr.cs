using UnityEngine;

/// <summary>
/// Marks the spawn point where a level is first entered; scr_LevelManager plays no spawn sound
/// there.
/// </summary>
public class FirstSpawnPoint_scr : MonoBehaviour
{
}
