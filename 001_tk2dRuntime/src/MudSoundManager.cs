/*
 * Each frame, tests this object's collider bounds against every MudStepWatcher collider found at
 * Start. It raises the mud-change event only when the in-mud result differs from the previous
 * frame.
 */
using UnityEngine;
using Linq = System.Linq;

public class MudSoundManager : MonoBehaviour {

	private bool currentlyInMud = false;

	private MudStepWatcher[] mudTriggers = null;

	void Start()
	{
		mudTriggers = Linq.Enumerable.ToArray(Linq.Enumerable.Cast<MudStepWatcher>(FindObjectsOfType(typeof(MudStepWatcher))));
	}

	void Update()
	{
		bool BInAMudVolume = false;

		foreach (var mudTrigger in mudTriggers)
		{
			if (mudTrigger.gameObject.collider.bounds.Intersects(collider.bounds))
				BInAMudVolume = true;
		}

		if (currentlyInMud != BInAMudVolume)
		{
			events_manager.triggerPlayerInMudChange(BInAMudVolume);
		}

		currentlyInMud = BInAMudVolume;
	}
}
