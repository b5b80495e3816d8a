using UnityEngine;

/// <summary>
/// The inventory's weapon tabs; the tab of the equipped weapon, found by its WeaponTabData, is the
/// one shown.
/// </summary>
public class WeaponsTabGroup : TabGroup
{
	protected override void Awake()
	{
		base.Awake();
		events_manager.WeaponEquipped += OnWeaponEquipped;
	}

	protected override void OnDestroy()
	{
		events_manager.WeaponEquipped -= OnWeaponEquipped;
		base.OnDestroy();
	}

	/// <summary>
	/// With no weapon, or no tab for it, the tabs stay as they are.
	/// </summary>
	public void OnWeaponEquipped(Weapon weapon)
	{
		if (weapon == null)
		{
			return;
		}

		Tab tab = Tabs.Find(t => t.GetComponent<WeaponTabData>() != null && t.GetComponent<WeaponTabData>().weapon == weapon.Type);
		if (tab != null)
		{
			TabClicked(tab);
		}
	}
}
