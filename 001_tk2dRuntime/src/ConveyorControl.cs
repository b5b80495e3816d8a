/*
 * Staggers the start of each crate along a shared waypoint path, handing each its path and speed
 * once its delay ends.
 */
using System.Collections;
using UnityEngine;

public class ConveyorControl : MonoBehaviour
{
    public Transform[] WayPoints;
    public ConveyorPart[] Crates;
    public float SpeedRate;
    public float crateInterval;

    // Use this for initialization
    private void Start()
    {
        for (var i = 0; i < Crates.Length; i++)
        {
            // Crate i starts after i * crateInterval seconds: with an interval of 1.5, crates
            // start at 0, 1.5 and 3 s.
            StartCoroutine(initializePart(Crates[i], i * crateInterval));
        }
    }

    private IEnumerator initializePart(ConveyorPart part, float theDelay)
    {
        yield return new WaitForSeconds(theDelay);
        part.thePath = WayPoints;
        part.rate = SpeedRate;
        part.ConveyorStart();
    }
}
