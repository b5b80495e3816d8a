/*
 * When enabled or disabled, this node sends its inspector camera settings to the event manager as
 * a CamTrigger that carries the node's transform. CamTrigger is the serializable data object for
 * that event, and its constructor fills the fields in argument order.
 */
using UnityEngine;

[AddComponentMenu("Dark Matter/Nodes/Camera Trigger")]
public class cameraTrigger : ObjectActionNode
{
	public bool cameraFollowPlayer=true;
  	public bool useTriggerBox=true;
	
	public bool lock_x;
	public float locked_x;
	
	public bool lock_y;
	public float locked_y;
	
	public bool change_camera_offset;
	public Vector2 camera_offset;
	public bool camera_offset_reset;
	
	public float z_distance;
	public float smoothness = 0.1f;
	public float max_speed = 10;

public override void EnableNode()
	{
	// A new CamTrigger is built on every call, so settings changed at runtime take effect on the
	// next trigger.
	events_manager.triggerEntered(new CamTrigger(
	cameraFollowPlayer,
	useTriggerBox,
	lock_x,
	locked_x,
	lock_y,
	locked_y,
	change_camera_offset,
	camera_offset,
	camera_offset_reset,
  	z_distance,
	smoothness,
	max_speed,
	transform
	));
		
	
	}
	
	public override void DisableNode()
	{
	//It re-fires when its no longer being triggered
	EnableNode();
	}
		
/// <summary>
/// The remaining hooks are empty, so start-up and instant calls send nothing.
/// </summary>
public override void Awaking(){}
public override void Starting(){}	
public override void BreakNode(){}
public override void DisableInstant() {}
public override void EnableInstant() {}	
}



//This is what you send on the event manager
[System.Serializable]
public class CamTrigger
  {
  public bool cameraFollowPlayer=true;
  public bool useTriggerBox=true;
	public bool lock_x;
	public float locked_x;
	
	public bool lock_y;
	public float locked_y;
	
	public bool change_camera_offset;
	public Vector2 camera_offset;
	public bool camera_offset_reset;
	
	public float z_distance;
    public Transform transform;
	
    public float smoothness = 0.1f;
	public float max_speed = 10;

  /// <summary>
  /// Arguments are positional, and EnableNode passes them in this order. The field defaults of 0.1
  /// and 10 are replaced by whatever values are passed here.
  /// </summary>
  public CamTrigger (bool follow,bool box,bool lockx, float lockedx, bool locky, float lockedy, bool changeoffset, Vector2 cameraoffset, bool cameraoffsetreset, float zdist,float smooth, float maxspeed, Transform t)
    {
	  cameraFollowPlayer=follow;
      useTriggerBox=box;
	  lock_x=lockx;
	  locked_x=lockedx;
	  
	  lock_y=locky;
	  locked_y=lockedy;
      transform = t;
	  
	  change_camera_offset=changeoffset;
	  camera_offset = cameraoffset;
	  camera_offset_reset=cameraoffsetreset;
	  
	  z_distance=zdist;
      smoothness = smooth;
	  max_speed = maxspeed;
    }
  }
