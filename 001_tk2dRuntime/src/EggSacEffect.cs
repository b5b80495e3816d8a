/*
 * Plays a sprite-sheet animation on the EggSac object's material and feeds its shader a
 * camera-facing frame every frame. Update advances a column/row frame counter on a timer, then
 * sends the camera-relative axes, the center and the grid values to the material.
 */
using UnityEngine;

public class EggSacEffect : MonoBehaviour {

	public GameObject EggSac;
	public int NumColumns = 6;
	public int NumRows = 5;
	public float animSpeed = 2.0f;
	
	private Transform mainCamera;
	private int columnIndex;
	private int rowIndex;
	/// <summary>
	/// Starts at 0, so the first Update already advances to frame 1.
	/// </summary>
	private float nextFrameTime;
	
	// Use this for initialization
	void Start () {
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// animate the texture
		if(Time.time>nextFrameTime) {
			// The frame steps along a row, then wraps to the next row. With 6 columns, 5 rows and
			// animSpeed 2, each frame lasts 0.5 s, and the full 30-frame cycle takes 15 s.
			columnIndex++;
			if(columnIndex==NumColumns) {
				columnIndex=0;
				rowIndex++;
				if(rowIndex==NumRows) {
					rowIndex=0;
				}
			}
			nextFrameTime = Time.time + (1.0f/animSpeed);
		}
		
		// aim the shader at the camera
		Vector3 directionToCamera = EggSac.transform.position - mainCamera.position;
		directionToCamera.Normalize();
		// Horizontal axis perpendicular to world up and to the camera-to-sac direction. This keeps
		// the quad upright while it turns toward the camera.
		Vector3 newXAxis = Vector3.Cross(Vector3.up, directionToCamera);
		EggSac.renderer.material.SetVector("_XAxis", newXAxis);
		EggSac.renderer.material.SetVector("_YAxis", Vector3.up);
		EggSac.renderer.material.SetVector("_CameraDir", directionToCamera);
		EggSac.renderer.material.SetVector("_Center", EggSac.transform.position);
		
		// set the other shadervariables
		EggSac.renderer.material.SetFloat("_ColumnIndex", columnIndex);
		EggSac.renderer.material.SetFloat("_RowIndex", rowIndex);
		EggSac.renderer.material.SetFloat("_NumColumns", NumColumns);
		EggSac.renderer.material.SetFloat("_NumRows", NumRows);
	}
}
