/*
 * Base class for actions run by V3Worker; subclasses can use IsOneOff and HasHappened to run only
 * once.
 */
using UnityEngine;

public abstract class V3Action : MonoBehaviour {

	public bool IsOneOff;
	
	protected bool HasHappened;
	
	public abstract void Perform();
}
