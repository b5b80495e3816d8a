/*
 * Sets a crawler's jump flag and jump point while it stays in this trigger facing the configured
 * direction.
 */
using UnityEngine;

public enum JumpDirection
{
	Right, 
	Left
}

public class JumpTrigger : MonoBehaviour 
{
	public JumpDirection Direction;
	public Transform Point;

	void OnTriggerStay(Collider other) {
		CrawlerContext context = other.gameObject.GetComponent<CrawlerContext>();
		if(context != null) {
			Vector3 curTargetDir = context.transform.TransformDirection(new Vector3(0, 0, 1));

			Vector3 target = Direction == JumpDirection.Right ? new Vector3(1,0,0) : new Vector3(-1,0,0);
			// Requires the forward axis within about 26 degrees of world right or left.
			if(Vector3.Dot(curTargetDir, target) > 0.9f) {
				context.Jump = true;
				context.JumpPoint = Point.position;
			}
		}
	}

}
