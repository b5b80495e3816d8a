/*
 * Calls its receiver on every Increment from the one that reaches goal onward, since this class
 * never resets count.
 */
using UnityEngine;

public class Counter : TriggerV2_Node {
	public int count;
	public int goal = 2;
	
	public void Increment() {
		count ++;
		if (count >= goal) {
			CallReceiver();
		}
	}
}
