/*
 * On Awake, publishes this component's PlayerSoundSet in a one-slot static array; the last library
 * to wake wins.
 */
using UnityEngine;

public class PlayerSoundLibrary : MonoBehaviour
{
    public PlayerSoundSet SoundSet;

    public static PlayerSoundSet[] SoundSetIndex = new PlayerSoundSet[1];

    void Awake()
    {
        SoundSetIndex[0] = this.SoundSet;
    }
}
