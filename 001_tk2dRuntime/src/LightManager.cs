/*
 * Tracks which 2D light overlays a camera can see. LightOverlay components register themselves as
 * static lights. Dynamic overlays are plain objects borrowed from and returned to a pool of 100.
 * The Visible* methods rebuild each light's flat bounds from its position, Width and Height and
 * test them against the given frustum planes. They return reused internal lists.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plain data for a pooled light. The owner sets its fields after acquiring it, and LightManager
/// overwrites Bounds on each visibility test.
/// </summary>
public class DynamicLightOverlay {
	public Bounds Bounds;
	
	public float Intensity;
	
	public float Width;
	public float Height;
	
	public Vector3 Position;
	
	public Color Color;
	
	public bool Ignore;
}

public class LightManager : MonoBehaviour {
	
	List<LightOverlay> staticLights = new List<LightOverlay>();
	List<LightOverlay> visibleStaticLights = new List<LightOverlay>();
	
	/// <summary>
	/// The pool builds items with this factory and is sized 100.
	/// </summary>
	Pool<DynamicLightOverlay> dynamicLightOverlays = new Pool<DynamicLightOverlay>(() => { return new DynamicLightOverlay(); }, 100);
	List<DynamicLightOverlay> visibleDynamicLights = new List<DynamicLightOverlay>();

	/// <summary>
	/// The returned list is the same object on every call and is cleared at the start of the next
	/// call. Callers should copy it if they need to keep it.
	/// </summary>
	public List<LightOverlay> VisibleStaticLights(Plane[] planes) {
		
		visibleStaticLights.Clear();
		
		foreach(LightOverlay staticLight in staticLights) {
			
			// Bounds have zero depth, so only the light's x/y footprint counts against the planes.
			staticLight.Bounds =  new Bounds(staticLight.transform.position, new Vector3(staticLight.Width, staticLight.Height, 0));
			
			var visible = false;
			
			if(staticLight.Light != null) {								
				// A static light backed by a Light component also needs a positive intensity to
				// count as visible. Overlays without one are tested on bounds alone.
				visible = staticLight.Light.intensity > 0.0f && GeometryUtility.TestPlanesAABB(planes, staticLight.Bounds);			}
			else {				
				visible = GeometryUtility.TestPlanesAABB(planes, staticLight.Bounds);			
			}
			
			if(visible) {
				visibleStaticLights.Add(staticLight);
			}
		}
		
		return visibleStaticLights;
	}
	
	/// <summary>
	/// Same reuse rule as VisibleStaticLights. Null entries in the pool's active list are skipped.
	/// </summary>
	public List<DynamicLightOverlay> VisibleDynamicLights(Plane[] planes) {
		
		visibleDynamicLights.Clear();
		
		List<DynamicLightOverlay> activeDynamicLights = dynamicLightOverlays.GetActiveItems();
		
		if(activeDynamicLights != null) {
			foreach(DynamicLightOverlay dynamicLight in activeDynamicLights) {
				
				if(dynamicLight != null) {
						
						dynamicLight.Bounds =  new Bounds(dynamicLight.Position, new Vector3(dynamicLight.Width, dynamicLight.Height, 0));
						
						var visible = false;
					
						visible = GeometryUtility.TestPlanesAABB(planes, dynamicLight.Bounds);			
								
						if(visible) {
							visibleDynamicLights.Add(dynamicLight);
						}
				}
			}
		}
		
		return visibleDynamicLights;
	}
	
	public List<DynamicLightOverlay> GetActiveDynamicLights() {
		return dynamicLightOverlays.GetActiveItems();
	}
	
	public void AddLight(LightOverlay light) {
		staticLights.Add(light);
	}
	
	public DynamicLightOverlay AcquireDynamicLight() {
		return dynamicLightOverlays.Acquire();
	}
	
	public void ReleaseDynamicLight(DynamicLightOverlay light) {
		dynamicLightOverlays.Release(light);
	}
}
