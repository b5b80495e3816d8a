/*
 * Forces a square, 15-degree camera that renders with the DepthShader replacement, including in
 * edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlashlightView : MonoBehaviour {
	public Shader DepthShader;
	
	void Awake() {
		camera.aspect = 1.0f;
		camera.fieldOfView = 15.0f;
	}
	
	void OnPreRender() {
		camera.SetReplacementShader(DepthShader, null);
	}
}
