/*
 * Applies armour stat changes to a player's damageable part: base Settings once in Init, then each
 * inserted module's settings on top, undone when that module is removed. Resistances are lowered
 * by subtraction and regeneration raised by addition, and RemoveResistances is the exact inverse
 * of ApplyResistances, so totals stay consistent only while each module is applied once and
 * removed once. Init must run before any insert or remove, because it sets the part and entity
 * references both of them use. ArmourSettings is the serialisable bundle of values each adjustment
 * carries.
 */
using UnityEngine;

public class SmartAlloyArmour : MonoBehaviour
{
    /// <summary>
    /// Three slots, where null means empty; both insert methods refuse a module that already sits
    /// in any slot, so one module fills at most one slot.
    /// </summary>
    public ArmourModule[] ArmourModules = new ArmourModule[MaxModules];
    public ArmourSettings Settings;

    const int MaxModules = 3;

    DamageablePart part;
    DamageableEntity entity;


    public void Init(GameObject player)
    {
        entity = player.GetComponent<DamageableEntity>();
        part = player.GetComponentInChildren<DamageablePart>();
        // Heat resistance is zeroed here, and neither ApplyResistances nor RemoveResistances
        // touches it, so no module changes it.
        part.Resistances.HeatResistance = 0;
        ApplyResistances(part, Settings);
    }

    /// <summary>
    /// Inserts into a chosen slot. It fails if the module is already present anywhere, if slot is
    /// MaxModules or more, or if that slot is occupied. A negative slot throws.
    /// </summary>
    public bool InsertArmourModule(ArmourModule module, int slot)
    {
        // if the player already has the module

        for (int i = 0; i < MaxModules; i++)
        {
            if (ArmourModules[i] == module)
            {
                slot = i;
                return false;
            }
        }

        if (slot >= MaxModules)
        {
            slot = -1;
            return false;
        }

        if (ArmourModules[slot] == null)
        {
            ArmourSettings s = module.Settings;
            ArmourModules[slot] = module;
            ApplyResistances(part, s);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans every slot, noting the lowest-index empty one and checking each for a duplicate, so a
    /// duplicate anywhere wins over a free slot. For example, with [A, null, null], inserting B
    /// returns true with slot 1, while inserting A returns false with slot 0. When all three are
    /// full, slot is -1.
    /// </summary>
    public bool InsertArmourModule(ArmourModule module, out int slot)
    {
        Debug.Log("InsertArmourModule");

        int firstEmptySlot = -1;

        for (int i = 0; i < MaxModules; i++)
        {

            if (ArmourModules[i] == null)
            {
                if (firstEmptySlot == -1)
                {
                    firstEmptySlot = i;
                }
            }

            // if same module is already in slot
            if (ArmourModules[i] == module)
            {
                slot = i;
                return false;
            }
        }

        // if no free slot
        if (firstEmptySlot == -1)
        {
            slot = -1;
            return false;
        }

        ArmourSettings newSettings = module.Settings;

        Debug.Log("Inserting into slot: " + firstEmptySlot);
        ArmourModules[firstEmptySlot] = module;
        slot = firstEmptySlot;
        ApplyResistances(part, newSettings);
        return true;
    }

    public bool RemoveArmourModule(ArmourModule module)
    {
        bool found = false;
        int slot = -1;

        for (int i = 0; i < MaxModules; i++)
        {
            // Inserts forbid duplicates, so at most one slot matches here.
            if (ArmourModules[i] == module)
            {
                found = true;
                slot = i;
            }
        }

        // if we haven't got the module
        if (!found)
        {
            return false;
        }

        // The reversal reads the module's Settings as they are now, so totals return to their
        // earlier values only if those settings are unchanged since insertion.
        ArmourSettings oldSettings = module.Settings;
        ArmourModules[slot] = null;
        RemoveResistances(part, oldSettings);

        return true;
    }

    public void ApplyResistances(DamageablePart p, ArmourSettings settings)
    {
        if (p == null)
        {
            Debug.LogWarning("Part is null!");
        }

        if (settings == null)
        {
            Debug.LogWarning("Settings is null!");
        }

        // Each value is subtracted, so a StandardDirectResistance of 1 with a module value of 0.25
        // becomes 0.75, and RemoveResistances adds the 0.25 back. Several modules stack
        // additively.
        p.Resistances.StandardDirectResistance -= settings.StandardDirectResistance;
        p.Resistances.StandardDoTResistance    -= settings.StandardDoTResistance;

        p.Resistances.FireDirectResistance     -= settings.FireDirectResistance;
        p.Resistances.FireDoTResistance        -= settings.FireDoTResistance;

        p.Resistances.IceDirectResistance      -= settings.IceDirectResistance;
        p.Resistances.IceDoTResistance         -= settings.IceDoTResistance;

        p.Resistances.AcidDirectResistance     -= settings.AcidDirectResistance;
        p.Resistances.AcidDoTResistance        -= settings.AcidDoTResistance;

        p.Resistances.EnergyDirectResistance   -= settings.EnergyDirectResistance;
        p.Resistances.EnergyDoTResistance      -= settings.EnergyDoTResistance;

        // Regeneration goes to the entity cached in Init, not to p, so it always lands on the same
        // entity whatever part is passed.
        entity.RegeneratedUnitsPerSecond       += settings.RegeneratedUnitsPerSecond;
    }

    public void RemoveResistances(DamageablePart p, ArmourSettings settings)
    {
        p.Resistances.StandardDirectResistance += settings.StandardDirectResistance;
        p.Resistances.StandardDoTResistance    += settings.StandardDoTResistance;

        p.Resistances.FireDirectResistance     += settings.FireDirectResistance;
        p.Resistances.FireDoTResistance        += settings.FireDoTResistance;

        p.Resistances.IceDirectResistance      += settings.IceDirectResistance;
        p.Resistances.IceDoTResistance         += settings.IceDoTResistance;

        p.Resistances.AcidDirectResistance     += settings.AcidDirectResistance;
        p.Resistances.AcidDoTResistance        += settings.AcidDoTResistance;

        p.Resistances.EnergyDirectResistance   += settings.EnergyDirectResistance;
        p.Resistances.EnergyDoTResistance      += settings.EnergyDoTResistance;

        entity.RegeneratedUnitsPerSecond       -= settings.RegeneratedUnitsPerSecond;
    }
}

[System.Serializable]
public class ArmourSettings
{
    public float StandardDirectResistance;
    public float StandardDoTResistance;
    public float FireDirectResistance;
    public float FireDoTResistance;
    public float IceDirectResistance;
    public float IceDoTResistance;
    public float AcidDirectResistance;
    public float AcidDoTResistance;
    public float EnergyDirectResistance;
    public float EnergyDoTResistance;

    public bool  UseRegeneration;
    public float RegeneratedUnitsPerSecond;
    public GameObject Icon;

    public ArmourModuleType Type;
}
