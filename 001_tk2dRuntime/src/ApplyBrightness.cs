/*
 * On start, copies the saved Brightness preference, default 1, into the gamma effect.
 */
using UnityEngine;

public class ApplyBrightness : MonoBehaviour {
	
    public GammaCorrectionEffect gamma;
	
	void Start () {
        this.gamma.gamma = IWPrefs.GetFloat("Brightness", 1);
	}
}
