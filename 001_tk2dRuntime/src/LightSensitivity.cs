/*
 * Keeps an annoyance level that rises while the object stands in light and decays while it does
 * not. Each frame, Update adds annoyance from the static and dynamic light overlays in the
 * GridManager cell that holds the object, scaled by overlaySensitivity and clamped to
 * 0..annoyanceMax. LightSensitivityTrigger sets inLight and adds annoyance of its own. FixedUpdate
 * decays the level only while inLight is false. The GridManager is looked up among the children of
 * the main camera's parent, and without it Update only logs.
 */
using UnityEngine;
using System.Collections.Generic;

public class LightSensitivity : MonoBehaviour {
	public float annoyanceTrigger = 10.0f;
	public float annoyanceMax = 20.0f;

	public bool PrintDebugInfo;

	public float annoyanceLevel;
	public bool inLight;
	public float lightThreshold = 0.2f;
	public float overlaySensitivity;
	public float currentAnnoyanceGap;

	public float DecayRate = 2.0f;

	public EmissiveBoost Emissives;
	
	private GridManager gridManager;
	private List<LightOverlay> overlays;
	private List<DynamicLightOverlay> dynamicOverlays;

	private void Start()
	{
		gridManager = UnityEngine.Camera.main.transform.parent.GetComponentInChildren<GridManager>();
	}
	
	public bool IsFreakedOut ()
	{
		bool freakedOut = annoyanceLevel >= annoyanceTrigger;
		return freakedOut;
	}
	
	public void FreakOut () {
		annoyanceLevel = annoyanceMax;
	}
	
	public void ChillOut () {
		// Resetting the level to zero makes IsFreakedOut false until annoyance builds up again.
		annoyanceLevel = 0.0f;
	}

	public void FixedUpdate () {
		if (!inLight) {
			// Decay is proportional to how full the level is. With DecayRate 2 and a
			// fixedDeltaTime of 0.02, a level of 20 out of 20 drops by 0.04 in a step, while a
			// level of 10 drops by 0.02, so the level only approaches zero.
			annoyanceLevel -= Time.fixedDeltaTime * DecayRate * (annoyanceLevel / annoyanceMax);
						
			if (annoyanceLevel < 0.0f)
				annoyanceLevel = 0.0f;
		}
	}


	private void OnDrawGizmos()
	{
		if (gridManager != null && PrintDebugInfo)
		{
			var index = gridManager.WorldSpaceToIndex(this.transform.position);

			// Cell size is the grid span divided by the cell count, so the gizmo can draw a
			// translucent blue box over the object's cell at z -4.
			var colWidth = (gridManager.max.x - gridManager.min.x) / gridManager.Columns;
			var rowWidth = (gridManager.max.y - gridManager.min.y) / gridManager.Rows;

			if(index.X >= 0 && index.X < gridManager.Columns && index.Y >= 0 && index.Y < gridManager.Rows )
			{
				Gizmos.color = new Color(0, 0, 1, 0.5f);
				var center = new Vector3(gridManager.min.x + (index.X + 0.5f) * colWidth, gridManager.min.y + (index.Y + 0.5f) * rowWidth, -4);
				var size = new Vector3(colWidth, rowWidth, 1f);

				Gizmos.DrawCube(center, size);
			}
		}
	}

	public void Update () {
		if (gridManager == null)
		{
			Debug.Log("No grid manager found");
			return;
		}
		var index = gridManager.WorldSpaceToIndex(this.transform.position);

		if(index.X >= 0 && index.X < gridManager.Columns && index.Y >= 0 && index.Y < gridManager.Rows )
		{
			// Outside the grid this is skipped, and the list from the last valid cell stays in
			// use.
			overlays = gridManager.StaticLightOverlays[index.X, index.Y];
		}
		
		if (overlaySensitivity > 0f)
		{
			if (overlays != null)
				foreach (var overlay in overlays)
				{
					// Lights that are off or inactive are skipped, but overlays that have no Light
					// at all still count.
					if (overlay.Light != null && (overlay.Light.intensity <= 0f || !overlay.Light.gameObject.activeInHierarchy))
						continue;

					var position = transform.position;
					var overlayPosition = overlay.transform.position;
					// These are half extents widened by BorderCorrection. The object must be
					// strictly inside the rectangle, and the overlay's weighted intensity must be
					// above lightThreshold.
					var width = overlay.Width * overlay.BorderCorrection / 2f;
					var height = overlay.Height * overlay.BorderCorrection / 2f;

					if (position.x < overlayPosition.x + width
						&& position.x > overlayPosition.x - width
						&& position.y < overlayPosition.y + height
						&& position.y > overlayPosition.y - height && (overlay.Intensity*overlaySensitivity) > lightThreshold)
					{
						annoyanceLevel += overlay.Intensity*Time.deltaTime*overlaySensitivity; 
					}


				}
			if(gridManager.DynamicLightOverlays != null && index.X >= 0 && index.X < gridManager.Columns && index.Y >= 0 && index.Y < gridManager.Rows )
			{
				dynamicOverlays = gridManager.DynamicLightOverlays[index.X, index.Y];
				foreach(var overlay in dynamicOverlays)
				{
					if (overlay.Ignore)
						continue;
					
					annoyanceLevel += overlay.Intensity*Time.deltaTime*overlaySensitivity; 
					
				}

			}

			// The clamp runs only when overlaySensitivity is positive, which is also the only case
			// in which this method adds anything.
			annoyanceLevel = Mathf.Clamp( annoyanceLevel, 0.0f, annoyanceMax ) ;
		}

	}
}
