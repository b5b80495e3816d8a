/*
 * On Awake, fills a static table indexed by weapon with this component's sound sets;
 * RocketLauncher goes to slot 3 and BeamWeapon to slot 4.
 */
using UnityEngine;

public class WeaponSoundLibrary : MonoBehaviour
{
    public WeaponSoundSets SoundSets;

    /// <summary>
    /// There are seven slots, and Awake writes only 0 to 5.
    /// </summary>
    public static WeaponSoundSet[] SoundSetIndex = new WeaponSoundSet[7];

    void Awake()
    {
        SoundSetIndex[0] = this.SoundSets.Pistol;
        SoundSetIndex[1] = this.SoundSets.Shotgun;
        SoundSetIndex[2] = this.SoundSets.GrenadeLauncher;
        SoundSetIndex[4] = this.SoundSets.BeamWeapon;
        SoundSetIndex[3] = this.SoundSets.RocketLauncher;
        SoundSetIndex[5] = this.SoundSets.AssaultRifle;
    }
}
