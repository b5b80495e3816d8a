/*
 * Shows which resistances the player's armour has by toggling one icon per damage type and
 * switching between the armoured and unarmoured roots. On enable it reads the armour from the
 * inventory of the object tagged thePlayer. Until disabled it then listens for armour pickups, and
 * a pickup updates the icons straight from the event's settings.
 */
using UnityEngine;

public class PlayerArmorInterface : MonoBehaviour
{
    public GameObject ArmorEnabled;
    public GameObject ArmorDisabled;

    public GameObject StandardResistanceIcon;
    public GameObject FireResistanceIcon;
    public GameObject IceResistanceIcon;
    public GameObject AcidResistanceIcon;
    public GameObject EnergyResistanceIcon;

    // Use this for initialization
    void OnEnable()
    {
        UpdateIcons();
        events_manager.PlayerPickedUpSmartAlloyArmour += HandleEvents_managerPlayerPickedUpSmartAlloyArmour;
    }

    void HandleEvents_managerPlayerPickedUpSmartAlloyArmour(ArmourSettings armour)
    {
        UpdateIcons(armour);
    }

    /// <summary>
    /// An icon is active only for a resistance above zero; a resistance of zero or less hides it.
    /// </summary>
    private void UpdateIcons(ArmourSettings armour)
    {
        StandardResistanceIcon.SetActive(armour.StandardDirectResistance > 0);
        FireResistanceIcon.SetActive(armour.FireDirectResistance > 0);
        IceResistanceIcon.SetActive(armour.IceDirectResistance > 0);
        AcidResistanceIcon.SetActive(armour.AcidDirectResistance > 0);
        EnergyResistanceIcon.SetActive(armour.EnergyDirectResistance > 0);

        ArmorDisabled.SetActive(false);
        ArmorEnabled.SetActive(true);
    }

    /// <summary>
    /// Falls back to the unarmoured state when there is no tagged player or its inventory holds no
    /// armour.
    /// </summary>
    void UpdateIcons()
    {
        GameObject player = GameObject.FindGameObjectWithTag("thePlayer");
        if (player)
        {
            Inventory inve = player.GetComponent<Inventory>();
            if (inve.GetArmour() != null)
            {
                SmartAlloyArmour armour = inve.GetArmour();
                UpdateIcons(armour.Settings);
                return;
            }
        }
        ResetIcons();
    }

    /// <summary>
    /// Hides every resistance icon and leaves only the unarmoured root shown.
    /// </summary>
    void ResetIcons()
    {
        StandardResistanceIcon.SetActive(false);
        FireResistanceIcon.SetActive(false);
        IceResistanceIcon.SetActive(false);
        AcidResistanceIcon.SetActive(false);
        EnergyResistanceIcon.SetActive(false);

        ArmorDisabled.SetActive(true);
        ArmorEnabled.SetActive(false);
    }

    void OnDisable()
    {
        events_manager.PlayerPickedUpSmartAlloyArmour -= HandleEvents_managerPlayerPickedUpSmartAlloyArmour;
    }
}
