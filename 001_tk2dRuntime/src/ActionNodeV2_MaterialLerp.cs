/*
 * Blends the renderer's material between MaterialA and MaterialB. Instant calls jump to B on
 * enable and to A on disable, while normal calls animate the blend over Duration seconds in a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionNodeV2_MaterialLerp : ActionNodeV2
{
    public Material MaterialA;
    public Material MaterialB;
    public float Duration = 1f;
    public Renderer AttachedRenderer;

    public override void EnableInstant()
    {
        AttachedRenderer.material.Lerp(MaterialA, MaterialB, 1f);
    }

    public override void DisableInstant()
    {
        AttachedRenderer.material.Lerp(MaterialA, MaterialB, 0f);
    }

    public override void EnableNormal()
    {
        StartCoroutine(LerpMaterial(MaterialA, MaterialB));
    }

    public override void DisableNormal()
    {
        StartCoroutine(LerpMaterial(MaterialB, MaterialA));
    }

    IEnumerator LerpMaterial(Material a, Material b)
    {
        float t = 0f;
        while (t < 1f)
        {
            // With Duration 2 at 60 frames per second, t grows by about 0.0083 each frame, so the
            // blend takes about 120 frames.
            t += Time.deltaTime / Duration;
            AttachedRenderer.material.Lerp(a,b,t);
            yield return null;
        }
        yield break;
    }
}
