/*
 * Draws a continuous beam with a LineRenderer and child particle systems. FireBeam is called while
 * the beam is held: it grows Intensity, widens the line, stretches it to the hit distance and
 * moves the impact particles. LateUpdate stops the beam and resets intensity when Fire1 is
 * released or the equipped weapon's clip is empty.
 */
using UnityEngine;

public class BeamWeapon_beam_scr : MonoBehaviour
{
    public LineRenderer line;
    ParticleSystem[] particles;
    public ParticleSystem ImpactParticles;

    public float Intensity = 0.25f;
    public float IntensityIncreaseRate = 0.05f;
    public float lineProportion = -0.1f;
    public float lineHeightProportionStart = 0.32f;
    public float lineHeightProportionEnd = 0.30f;

    bool beenFired = false;
    Player playa;

    void Start()
    {
        particles = gameObject.GetComponentsInChildren<ParticleSystem>();
        playa = GameObject.FindGameObjectWithTag("thePlayer").GetComponent<Player>();
        StopBeam();
    }

    public void FireBeam(float distance, Vector3 endPosition)
    {

        if (!beenFired)
        {
            beenFired = true;
        }
        if (Intensity < 1.0f)
        {
            // Intensity starts at 0.25 and rises by IntensityIncreaseRate per second; at 0.05 it
            // takes 15 s to reach 1, and the last step can overshoot slightly.
            Intensity += Time.deltaTime * IntensityIncreaseRate;
        }


        PlayParticles(particles, true);

        line.SetWidth(Intensity * lineHeightProportionStart, Intensity * lineHeightProportionEnd);
        // The end point lies along local -X, so the beam extends in this object's negative X
        // direction.
        line.SetPosition(1, new Vector3(-distance, 0.0f, 0.01f));
        line.renderer.material.mainTextureScale = new Vector2((distance * lineProportion), 1.0f);

        ImpactParticles.transform.position = endPosition;
    }

    public void StopBeam()
    {
        PlayParticles(particles, false);
        Intensity = 0.25f;
    }

    void LateUpdate()
    {
        if (!cInput.GetButton("Fire1") && beenFired)
        {
            StopBeam();
            beenFired = false;
        }
        if (playa.EquippedWeapon.BulletsRemainingInClip == 0)
        {
            StopBeam();
            beenFired = false;
        }
    }

    void PlayParticles(ParticleSystem[] parts, bool playing)
    {
        line.enabled = playing;
        foreach (ParticleSystem part in parts)
        {
            if (playing)
            {
                part.Play();
            }
            if (!playing)
            {
                if (part.isPlaying)
                {
                    part.Stop();
                    part.Clear();
                }
            }
        }
    }
}
