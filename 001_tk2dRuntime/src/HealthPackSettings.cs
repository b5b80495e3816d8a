/*
 * Holds serializable health pack settings, defaulting to 75 health given.
 */
using System;
using UnityEngine;

[Serializable]
public class HealthPackSettings
{
    public int HealthGiven;

    public HealthPackSettings()
    {
        HealthGiven = 75;
    }
}
