/*
 * Copies the inspector-assigned elevator clip set into a one-slot static array in Awake, where
 * ElevatorSoundEmitter reads it when it builds its clip table.
 */
using UnityEngine;

[System.Serializable]
public class ElevatorSoundSet
{
    public AudioClip[] Start = null;
    public AudioClip[] Stop = null;
    public AudioClip[] Bong = null;
    public AudioClip[] Loop = null;
}

public class ElevatorSoundLibrary : MonoBehaviour
{
    public ElevatorSoundSet SoundSet = null;

    public static ElevatorSoundSet[] SoundSetIndex = new ElevatorSoundSet[1];

    void Awake()
    {
        SoundSetIndex[0] = SoundSet;
    }
}
