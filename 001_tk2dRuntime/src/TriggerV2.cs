/*
 * Forwards node signals to an ActionV2, either to a given state or to the action's default step.
 * It can persist a HasHappened flag so one-off triggers fire only once across loads.
 */
using UnityEngine;

public class TriggerV2 : MonoBehaviour {

	public bool IsOneOff;
	bool HasHappened;

	public ActionV2 act;
	DMObjectAccess access;

	public bool DoNotSave = false;
	bool loaded;

	public virtual void NodeTriggered(int SpecificNode)
	{
		// A node may fire before Start runs, so the saved flag is loaded on demand.
		if (!loaded)
			Load ();

		if (IsOneOff && HasHappened)
			return;

		GrabAction();
		
		// A negative value, such as a node's default of -1, means no specific state.
		if (SpecificNode >= 0)
		{
			act.ReceiverTriggered (SpecificNode);
		}
		else
		{
			act.ReceiverTriggered();
		}

		HasHappened = true;
		Save ();
	}
	
	/* The trigger on the object itself should only talk to it's self action */
	internal void GrabAction()
	{
		if (act == null)
			act = GetComponent<ActionV2>();

		if (access == null)
			access = GetComponent<DMObjectAccess>();
	}

	void Start() {
		Load ();
	}

	void Load ()
	{
		if (DoNotSave)
			return;

		bool hasHappenedBeforeBool;

		if (WorldState.Instance.GetBoolState(utils.Id(gameObject, "TriggerV2", "HasHappened"), out hasHappenedBeforeBool))
		{
			HasHappened = hasHappenedBeforeBool;
		}

		loaded = true;
	}

	void Save()
	{
		if (DoNotSave)
			return;

		WorldState.Instance.SaveBoolState(utils.Id(gameObject, "TriggerV2", "HasHappened"), HasHappened);
	}
}
