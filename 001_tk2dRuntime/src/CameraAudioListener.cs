/*
 * Keeps this object on the position of the object tagged "thePlayer", searching for it each
 * LateUpdate while none is cached. Without one, it recentres locally and sets world z to 0.
 */
using UnityEngine;
using System;

public class CameraAudioListener : MonoBehaviour {
	private GameObject playerTarget;

	void OnEnable()
	{
		playerTarget = null;
	}

	void OnDisable()
	{
		playerTarget = null;
	}
	
	void LateUpdate() {

		if(playerTarget == null)
			playerTarget = GameObject.FindGameObjectWithTag("thePlayer");

		try {
			if(playerTarget != null) {
				transform.position = playerTarget.transform.position;
			} else {
				transform.localPosition = Vector3.zero;
				transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
			}
		} catch(Exception) {
			// Any exception drops the cached player, so the next frame searches again.
			playerTarget = null;
			transform.localPosition = Vector3.zero;
			transform.position = new Vector3(transform.position.x, transform.position.y, 0f);
		}
	}
}
