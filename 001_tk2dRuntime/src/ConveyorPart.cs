/*
 * Loops a part along thePath: each call tweens it linearly to the next waypoint, and the tween's
 * end callback calls ConveyorStart again.
 */
using UnityEngine;

public class ConveyorPart : MonoBehaviour
{
    public Transform[] thePath;
    public float rate;
    public int currentPoint = 0;

    public void ConveyorStart()
    {
        currentPoint++;
        // After the last waypoint, the part snaps back to the first one and aims at index 1.
        if (currentPoint >= thePath.Length)
        {
            transform.position = thePath[0].position;
            currentPoint = 1;
        }
        // Tween time is distance over rate: 10 units at rate 2 takes 5 s.
        var disToCover = Vector3.Distance(transform.position, thePath[currentPoint].position) / rate;
        TweenEngine.TweenCallback callBackAtEnd = ConveyorStart;
        TweenEngine.Tween(TweenType.Move, gameObject, thePath[currentPoint].position, disToCover, TweenEaseType.Linear,
            TweenFlags.None, 0f, null, null, callBackAtEnd);
    }
}
