/*
 * Holds serializable level and icon object settings for a hack tool.
 */
using System;
using UnityEngine;

[Serializable]
public class HackToolSettings
{
    public int Level;
    public GameObject Icon;
}
