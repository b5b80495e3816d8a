/*
 * Shows the teleport cooldown. The bar and icon stay hidden until the device is acquired; each
 * Teleport event resets progress to 0, and Update refills it over the event's cooldown seconds,
 * setting the bar's x scale to progress times MaxWidth.
 */
using UnityEngine;

public class TeleportBar : MonoBehaviour 
{
    public tk2dSprite Bar;
    public tk2dSprite Icon;
    public float MaxWidth = 17.09f;

    private float cooldown;
    private float progress = 0.0f;
    void Start()
    {
        events_manager.Teleport += Teleport;
        events_manager.TeleportationDeviceAcquired += TeleportationDeviceAcquired;
        Bar.renderer.enabled = false;
        Icon.renderer.enabled = false;
    }

    private void TeleportationDeviceAcquired()
    {
        Bar.renderer.enabled = true;
        Icon.renderer.enabled = true;
    }

    private void OnDestroy()
    {
        events_manager.Teleport -= Teleport;
        events_manager.TeleportationDeviceAcquired -= TeleportationDeviceAcquired;
    }

    private void Teleport(Vector3 oldPos, Vector3 newPos, float cooldown)
    {
        this.cooldown = cooldown;
        this.progress = 0;
    }
    
    void Update()
    {
        if (progress < 1.0f)
        {
            // With a 2 s cooldown at 60 fps, each frame adds about 0.0083, so the bar fills in 2
            // seconds.
            progress += Time.deltaTime / cooldown;
        }
        // The clamp keeps progress at most 1 after the final step overshoots.
        progress = Mathf.Clamp(progress, 0, 1);

        Bar.scale = new Vector3 (progress * MaxWidth ,1,1);
	}
}
