/*
 * Switches the referenced Light on or off when asked.
 */
using UnityEngine;

public class Flashlight : MonoBehaviour {
	public Light Light;
	
	public void Enabled(bool enabled) {
		Light.enabled = enabled;
	}
}
