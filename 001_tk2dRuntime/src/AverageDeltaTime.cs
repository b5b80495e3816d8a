/*
 * Each frame stores Time.deltaTime in a 100-slot ring buffer, averages the slots filled so far and
 * publishes the result to DeltaTime.AverageDeltaTime.
 */
using System.Linq;
using UnityEngine;

public class AverageDeltaTime : MonoBehaviour
{
	private const int maxCountDeltaTime=100;
	private      int pointer              = 0;
	private      float averageDeltaTime   = 0.0f;
	private      int numDeltaTimes        = 0;
	private      float[] deltaTimes       = new float[maxCountDeltaTime];
	
	// Update is called once per frame
	private void Update()
	{
		deltaTimes[pointer] = Time.deltaTime;
		
		// The count stops at 100, so until then slots 0 to count-1 are exactly the ones written,
		// and the average never includes unwritten zeros.
		numDeltaTimes = Mathf.Min(++numDeltaTimes, maxCountDeltaTime);
		pointer       = (pointer+1)%maxCountDeltaTime;
		
		averageDeltaTime = 0.0f;
		for (var i = 0; i < numDeltaTimes; i++)
		{
			averageDeltaTime += deltaTimes[i];
		}
		averageDeltaTime /= numDeltaTimes;
		
        DeltaTime.AverageDeltaTime = averageDeltaTime;
	}
}
