/*
 * Serializable inspector bundle of hurt and death clips with their audio channel.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageSoundData
{
    public AudioClip[] DamagedClips;
    public AudioClip[] DiedClips;
    public AudioChannel Channel;
}
