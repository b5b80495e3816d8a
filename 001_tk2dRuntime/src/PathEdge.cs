/*
 * Connects two PathNodes and registers itself with the PathManager found by tag at Start. The
 * manager sorts it into the ground or flying list by ForFlyingAgents.
 */
using UnityEngine;


[ExecuteInEditMode]
public class PathEdge : MonoBehaviour 
{
	public PathNode A;
	public PathNode B;

	public bool ForFlyingAgents;

	void Start () 
	{
		PathManager mgr = GameObject.FindGameObjectWithTag("PathManager").GetComponent<PathManager>();
		mgr.AddEdge ( this );
	}

	void OnDrawGizmos () {
		Gizmos.color = Color.white;
		Gizmos.DrawSphere(transform.position, 0.25f);

		if (A != null && B != null)
		{
			Gizmos.DrawLine(A.transform.position, B.transform.position);
		}
	}

	void Update () 
	{
		if (Application.isEditor && A != null && B != null)
		{
			// In the editor, the edge's transform is kept at the midpoint of A and B, and that is
			// the position shown by its gizmo sphere.
			transform.position = A.transform.position + 0.5f * (B.transform.position - A.transform.position);
		}
	}

	/// <summary>
	/// PathManager sets this during a search so a route can be traced back.
	/// </summary>
	public PathEdge Parent { get; set; }

}
