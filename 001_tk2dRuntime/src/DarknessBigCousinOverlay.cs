/*
 * Borrows a dynamic light overlay from the LightManager in Start and keeps it on this object,
 * shifted by OverlayOffset, every frame. When a DamageableEntity is linked, the overlay's
 * intensity follows health but never drops below half the base. On death the intensity is zeroed
 * and the overlay is handed back to the LightManager.
 */
using UnityEngine;

public class DarknessBigCousinOverlay : MonoBehaviour
{
	private DynamicLightOverlay overlay;
	public Vector3 OverlayOffset = Vector3.zero;
	public float OverlayIntensity = 0.6f;
	public Color OverlayColour = Color.white;
	public Vector2 OverlaySize;
	private Transform tranny;
	public DamageableEntity dmg;
	public bool Ignore;

	private void Awake()
	{
		tranny = base.transform;
	}

	private void OnEnable()
	{
		if (dmg != null)
		{
			dmg.Died += dmg_Died;
			dmg.ReceivedDamage += DmgOnReceivedDamage;
		}
	}

	private void DmgOnReceivedDamage(bool causesRecoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		// Example: with intensity 0.6 at 20% health, 0.12 is clamped up to 0.3, half the base.
		// Update applies the same health-scaled intensity every frame, so this dimming persists.
		overlay.Intensity = Mathf.Clamp(OverlayIntensity * dmg.Health / dmg.MaxHealth, OverlayIntensity * 0.5f, OverlayIntensity);
	}

	private void dmg_Died(StatusEffect effects, bool explosive, DamageType type)
	{
		overlay.Intensity = 0f;
		GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>().ReleaseDynamicLight(overlay);
	}

	private void OnDisable()
	{
		if (dmg != null)
		{
			dmg.Died -= dmg_Died;
			dmg.ReceivedDamage -= DmgOnReceivedDamage;
		}
	}

	private void Start()
	{
		overlay = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>().AcquireDynamicLight();
		// Height takes OverlaySize.x and Width takes OverlaySize.y, here and in Update.
		overlay.Height = OverlaySize.x;
		overlay.Width = OverlaySize.y;
		overlay.Intensity = OverlayIntensity;
		overlay.Position = tranny.position;
		overlay.Color = OverlayColour;
		overlay.Ignore = Ignore;
	}

	private void Update()
	{
		overlay.Position = tranny.position + OverlayOffset;
		overlay.Height = OverlaySize.x;
		overlay.Width = OverlaySize.y;
		// Without a linked entity, the intensity stays at the base value.
		overlay.Intensity = (dmg != null) ? Mathf.Clamp(OverlayIntensity * dmg.Health / dmg.MaxHealth, OverlayIntensity * 0.5f, OverlayIntensity) : OverlayIntensity;
		overlay.Color = OverlayColour;
	}
}
