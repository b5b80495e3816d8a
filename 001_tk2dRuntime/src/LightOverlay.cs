/*
 * Marks a rectangular light overlay and registers itself with the tagged LightManager at Start.
 * Width and Height set the bounds the manager tests for visibility.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/LightOverlay")]
public class LightOverlay : MonoBehaviour {
	public float Width;
	public float Height;
	
	public GUITexture preview;
	public Light Light;
	public Collider coll;
	
	public float Intensity = 1.0f;
	public float BorderCorrection = 0.6f;
	public Color Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	
	private LightManager lightManager;
	
	/// <summary>
	/// Written by LightManager on each visibility test.
	/// </summary>
	public Bounds Bounds {
		get;
		set;
	}
	
	void Start() {
		lightManager = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>();
		lightManager.AddLight(this);
	}
	
	void OnDrawGizmos() {
		Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.5f);
		// The gizmo is shrunk by BorderCorrection: a Width of 10 draws 6 units wide.
		Gizmos.DrawWireCube(transform.position, new Vector3(Width*BorderCorrection, Height*BorderCorrection, 1) );
	}
}
