// Stand-in for the cInput asset: the hidden per-frame hook cInput.Init creates.
using UnityEngine;

internal class cInputPoller : MonoBehaviour
{
	void Update()
	{
		cInput.Poll();
	}
}
