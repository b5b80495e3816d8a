/*
 * Blends the player's darkness across three points: the left edge, MidPoint and the right edge.
 * Child colliders register as the left or right edge, and a report from either one starts tracking
 * the player. Each frame, Update lerps between the two values for the half the player is in and
 * passes the result to the DynamicDarknessControl provided by the player-starting event.
 */
using UnityEngine;

public class darknessTripleTrigger_scr : MonoBehaviour {

private Transform RightCollider;
private Transform LeftCollider;
public Transform MidPoint;

public float LeftMostDarkness;
public float MidPointDarkness;
public float RightMostDarkness;

private DynamicDarknessControl darky;
private Transform playa;

private bool PlayerOnRightEdge;
private bool PlayerOnLeftEdge;

private Vector3 LastPlayerPosition;

void OnEnable(){
     events_manager.onPlayerStarting	+=new events_manager.playerDidSth(events_manager_onPlayerStarting);
   }
		
   void OnDisable(){
     events_manager.onPlayerStarting	-=new events_manager.playerDidSth(events_manager_onPlayerStarting);
   }
   
   

   
void events_manager_onPlayerStarting (GameObject thisPlayer ){
	 // Update writes to this controller, so it has to arrive before a collider report starts
	 // tracking.
	 darky = thisPlayer.GetComponent<DynamicDarknessControl>();
     }

void Update()
{
	if(playa == null){return;}
	
	// ColliderReporting sets the edge flags and Update clears them at the end of each frame, so
	// passing an edge releases the player unless that edge reported during the frame.
	if ( playa.position.x > (RightCollider.position.x) && PlayerOnRightEdge == false ) {ReleasePlayer();return;}
	if ( playa.position.x < (LeftCollider.position.x) && PlayerOnLeftEdge == false) {ReleasePlayer(); return;}
	
	float startPoint = ReturnStartPoint();
	float endPoint = ReturnEndPoint();
	float progress = ReturnProgress();
	
darky.setIntensity(Mathf.Lerp(startPoint,endPoint,progress));

	PlayerOnLeftEdge=false;
	PlayerOnRightEdge=false;
}

public float ReturnStartPoint()
{
float whatToReturn = 0;

	if (playa.transform.position.x > MidPoint.position.x)
	{
		whatToReturn = MidPointDarkness;
	}
	else
	{
		whatToReturn = LeftMostDarkness;
	}
	
	return whatToReturn;
}

public float ReturnEndPoint()
{
float whatToReturn = 0;

	if (playa.transform.position.x > MidPoint.position.x)
	{
		whatToReturn = RightMostDarkness;
	}
	else
	{
		whatToReturn = MidPointDarkness;
	}
	
	return whatToReturn;
}

public float ReturnProgress()
{
	//How far is the distance between each area;
	
float whatToReturn=0;
	
	// Example: with MidPoint at x 0, the right edge at 10 and the player at 4, progress is 4/10 =
	// 0.4 from MidPointDarkness toward RightMostDarkness. With the left edge at -10 and the player
	// at -6, progress is 0.4 from LeftMostDarkness toward MidPointDarkness.
	float distanceBetweenEachArea = (playa.transform.position.x > MidPoint.position.x) ? Mathf.Abs(MidPoint.position.x-RightCollider.position.x)  : Mathf.Abs(Mathf.Abs(MidPoint.position.x-LeftCollider.position.x));
	
	float distanceFromStart = (playa.transform.position.x > MidPoint.position.x) ?Mathf.Abs(MidPoint.position.x - playa.transform.position.x):Mathf.Abs(Mathf.Abs(LeftCollider.position.x - playa.transform.position.x));
	
	whatToReturn = distanceFromStart / distanceBetweenEachArea;
	
	
	return whatToReturn;
}

public void ColliderReporting(Transform reporter)
{
	if(reporter == RightCollider)
	{
		PlayerOnRightEdge = true;
		GrabPlayer();
	}
	else
	{
		// Any reporter other than the registered right collider counts as the left edge.
		PlayerOnLeftEdge=true;
		GrabPlayer();
	}
}

public void ColliderRegistering(Transform reporter)
{
	// The side is decided by comparing position with MidPoint at registration, so MidPoint has to
	// be assigned before the child colliders awake.
	if(reporter.position.x > MidPoint.position.x)
	{RightCollider=reporter;return;}
	
	LeftCollider=reporter;
}

public void GrabPlayer()
{
	if(playa){return;}
	
	if(GameObject.FindGameObjectWithTag("thePlayer") == null){return;}
	
	playa = GameObject.FindGameObjectWithTag("thePlayer").transform;
}

public void ReleasePlayer()
{
	playa = null;
}
}
