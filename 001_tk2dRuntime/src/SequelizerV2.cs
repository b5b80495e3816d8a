using UnityEngine;

public class SequelizerV2 : MonoBehaviour {

	DMObjectAccess access;

	/// <summary>
	/// Advances through the sequence, wrapping from the last index back to 0.
	/// </summary>
	public virtual int GiveNextIndex(int currentindex, int maxindex)
	{
		if (access == null)
			access = GetComponent<DMObjectAccess>();

		// if this is just a breaking action, lock the sequence back to the breakable one
		if (access.isbreakable) {
			if (currentindex == maxindex - 1)
				return maxindex - 1;
			else if (currentindex == maxindex - 2)
				return 0;
		}
		else {
			if (currentindex == maxindex - 1)
				return 0;
		}

		return currentindex + 1;
	}

	/// <summary>
	/// Breakable objects stay on the last index whatever is asked for.
	/// </summary>
	public virtual int GiveDirectIndex(int currentindex, int maxindex, int desiredindex)
	{
		if (access == null)
			access = GetComponent<DMObjectAccess>();

		// if this is just a breaking action, lock the sequence back to the breakable one
		if (access.isbreakable && currentindex == maxindex - 1)
			return currentindex;

		return desiredindex;
	}
}
