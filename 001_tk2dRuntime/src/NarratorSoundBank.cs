/*
 * Serialized narrator lines, each pairing an ID and name with an audio clip and message text, held
 * in one component.
 */
using System;
using UnityEngine;

[Serializable]
public class NarratorLine
{
    public int ID;
    public string Name;
    public AudioClip Audio;
    public string Message;
}

public class NarratorSoundBank : MonoBehaviour
{
    public NarratorLine[] NarratorLines;

    public static readonly string NarratorLibraryDirectory = "Assets/Prefabs/Audio/pre_NarratorLibrary.prefab";
}
