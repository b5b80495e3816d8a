/*
 * Drives the DynamicDarkness on the main camera every frame: it copies the light textures and
 * flashlight state onto it and eases its Intensity toward a target. Darkness shift triggers and
 * setIntensity change the target, and a timed trigger also slows the easing until its timer runs
 * out.
 */
using System.Collections.Generic;
using UnityEngine;


public class DynamicDarknessControl : MonoBehaviour
{
    private bool flashlightOn;

    public float MinIntensity = .1f;

    public float MaxIntensity = 1f;

    public float IronSightReduction = .6f;

    public float TransitionSpeed = 5f;

    private DynamicDarkness darkness;
    public Texture2D WithFlashlight;
    public Texture2D WithoutFlashlight;
    public Texture2D RoundOverlay;
    private float originalTransitionSpeed;
    private float targetIntensity;
    private float incomingIntensity;
    private float originalDarkness;
    private float ultimateTargetDarkness;

    private float DarknessTimer;

    // Sensitive light objects
    private List<LightSensitivityTrigger> lights = new List<LightSensitivityTrigger>();


    private void Awake()
    {
        darkness = Camera.main.GetComponent<DynamicDarkness>();
        originalTransitionSpeed = TransitionSpeed;
    }

    private void OnEnable()
    {
        targetIntensity = MaxIntensity;
        PlayerFlashlight.FlashlightUpdated += FlashlightUpdated;
        events_manager.onDarknessShiftEntered += EventsManagerOnOnDarknessShiftEntered;
    }

    /// <summary>
    /// A trigger with a positive time eases toward its shift at speed 1/time, so a 2 second trigger
    /// uses speed 0.5 for 2 seconds. Otherwise the original speed is restored and the new target is
    /// eased to at that speed.
    /// </summary>
    private void EventsManagerOnOnDarknessShiftEntered(darknessTrigger thisTrigger)
    {
        if (thisTrigger.darknessTime > 0)
        {
            targetIntensity = thisTrigger.darknessShift;
            DarknessTimer = thisTrigger.darknessTime;
            TransitionSpeed = 1 / thisTrigger.darknessTime;
        }
        else
        {
            resetTransitions();
            targetIntensity = thisTrigger.darknessShift;
        }
    }

    private void FlashlightUpdated()
    {
        flashlightOn = PlayerFlashlight.Active;
    }

    private void OnDisable()
    {
        PlayerFlashlight.FlashlightUpdated -= FlashlightUpdated;
        events_manager.onDarknessShiftEntered -= EventsManagerOnOnDarknessShiftEntered;
    }

    /// <summary>
    /// Lerping by deltaTime × TransitionSpeed closes that fraction of the remaining gap each frame;
    /// speed 5 at 60 fps closes about 8% per frame. A value from setIntensity becomes the lasting
    /// target and is then cleared, so a request of zero has no effect.
    /// </summary>
    private void Update()
    {
        darkness.FlashlightTexture = WithFlashlight;
        darkness.PlayerLightTexture = WithoutFlashlight;
        darkness.RoundLightTexture = RoundOverlay;
        if (flashlightOn)
        {
            darkness.FlashlightOn = true;
        }
        else
        {
            darkness.FlashlightOn = false;
        }
        processTimedTransition();

        if (incomingIntensity != 0)
        {
            targetIntensity = incomingIntensity;
        }

        darkness.Intensity = Mathf.Lerp(darkness.Intensity, targetIntensity, Time.deltaTime * TransitionSpeed);
        incomingIntensity = 0;
    }

    /// <summary>
    /// Counts down a timed shift; once the timer reaches zero, resetTransitions restores the
    /// original speed on every frame.
    /// </summary>
    private void processTimedTransition()
    {
        if (DarknessTimer > 0.0f)
        {
            DarknessTimer -= Time.deltaTime;
        }
        else
        {
            resetTransitions();
        }
    }

    private void resetTransitions()
    {
        DarknessTimer = 0;
        TransitionSpeed = originalTransitionSpeed;

    }

    /// <summary>
    /// Each trigger is kept at most once in lights.
    /// </summary>
    public void AddLight(LightSensitivityTrigger light)
    {
        if (!lights.Contains(light))
        {
            lights.Add(light);
        }
    }

    public void RemoveLight(LightSensitivityTrigger light)
    {
        if (lights.Contains(light))
        {
            lights.Remove(light);
        }
    }

    public void setIntensity(float thisValue)
    {
        incomingIntensity = thisValue;
    }
}
