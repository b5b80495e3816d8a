/*
 * Turns a LightSensitivity annoyance level into a 0-to-1 value each frame. That value drives two
 * shader floats on the renderer's material and the alpha of the particle start colour. It is 0 at
 * or below annoyanceTrigger and 1 at or above annoyanceMax, and either output is skipped while its
 * target is unassigned.
 */
using UnityEngine;

/// <summary>
/// Set emission and particle effects on blisters on light annoyance.
/// </summary>
[RequireComponent(typeof(LightSensitivity))]
public class BlisterGlow : MonoBehaviour
{
    public ParticleSystem Particles;
    public LightSensitivity LightSensitivity;
    public float MinGlowStrength = 1f;
    public float MaxGlowStrength = 2f;
    public SkinnedMeshRenderer Renderer;
    public float MaxEmissionMask = 1.0f;
    public float MinEmissionMask = 0.0f;

    private float prevGlowStrength;
    private float prevEmissionMask;
    private float t;

	void Update ()
    {
        // Example: trigger 2, max 6, level 4 gives t = 0.5, so the default glow strengths yield
        // 1.5.
        t = Mathf.Clamp01((LightSensitivity.annoyanceLevel - LightSensitivity.annoyanceTrigger) / (LightSensitivity.annoyanceMax - LightSensitivity.annoyanceTrigger));

        if(Renderer != null)
        { 
            SetGlow(t);
        }

        if(Particles != null)
        {
            SetParticleAlpha(t);
        }
    }

    private void SetGlow(float t)
    {
        float glowStrength = MinGlowStrength + t * (MaxGlowStrength - MinGlowStrength);
        float emissionMask = MinEmissionMask + t * (MaxEmissionMask - MinEmissionMask);

        // Writes only on change; the previous values start at 0, so the first frame writes unless
        // the value is 0.
        if (Mathf.Abs(glowStrength - prevGlowStrength) > float.Epsilon)
        {
            Renderer.material.SetFloat("_glowStrength", glowStrength);
        }

        if (Mathf.Abs(emissionMask - prevEmissionMask) > float.Epsilon)
        {
            Renderer.material.SetFloat("_emissionMaskStrength", emissionMask);
        }

        prevEmissionMask = emissionMask;
        prevGlowStrength = glowStrength;
    }

    private void SetParticleAlpha(float t)
    {
        Color colour = new Color(Particles.startColor.r, Particles.startColor.g, Particles.startColor.b, t);
        Particles.startColor = colour;
    }
}
