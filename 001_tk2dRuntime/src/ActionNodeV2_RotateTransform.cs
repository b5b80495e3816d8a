/*
 * Spins this object continuously while enabled and stops while disabled.
 */
using UnityEngine;

public class ActionNodeV2_RotateTransform : ActionNodeV2
{
    public Vector3 RotationSpeed;
    private Transform tranny;
    bool currentlyActive;
    
    // Use this for initialization
    void Start()
    {
        tranny = transform;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentlyActive)
        {
            // RotationSpeed is in Euler degrees per second, scaled by frame time; (0,90,0) makes a
            // quarter turn each second around the local axes.
            tranny.Rotate(RotationSpeed * Time.deltaTime);
        }
    }

    public override void EnableInstant()
    {
        currentlyActive = true;
    }

    public override void EnableNormal()
    {
        currentlyActive = true;
    }

    public override void DisableNormal()
    {
        currentlyActive = false;
    }

    public override void DisableInstant()
    {
        currentlyActive = false;
    }
}
