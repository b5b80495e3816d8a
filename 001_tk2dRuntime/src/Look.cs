using UnityEngine;

public class Look:MonoBehaviour {

	public Transform Target;

	private Transform mTransform;

	// Use this for initialization
	void Start () {
        mTransform = transform;
	}
	
	// Update is called once per frame
	void LateUpdate () {
        if (Target)
        {
            mTransform.LookAt(Target);
        }
	}
}
