/*
 * Base projectile component whose virtual Fire does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{

    public virtual void Fire(Vector3 position, Vector3 direction, DarkMatterEnums.AmmoTypes type, DarkMatterEnums.AmmoEffects effect, float damage, float range, WeaponType weapon)
    { }

}
