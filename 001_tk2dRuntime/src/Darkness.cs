/*
 * Full-screen image effect that darkens the camera image except where lights are drawn: up to four
 * static light overlays, a player light and a weapon flashlight. Each frame, OnRenderImage sets
 * the shader parameters and then blits through the material. Each light is passed as a matrix that
 * maps viewport positions into that light's texture space. The player and flashlight transforms
 * come from tagged objects and from the events_manager player-start and weapon-equip events, and
 * the image passes through unchanged until the shoulder pivot is found. A 256-pixel texture
 * sampled from RemapCurve is also passed, along with its range scale.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class Darkness : PostEffectsBase
{
        /// <summary>
        /// Orders overlays by the z of their collider bounds centre, smallest first, so SetLights
        /// keeps the four with the lowest z.
        /// </summary>
        class LightOverlayComparer : IComparer<LightOverlay> {
		public int Compare(LightOverlay x, LightOverlay y) {
			if (x.coll.bounds.center.z > y.coll.bounds.center.z) {
				return 1;
			} else if (x.coll.bounds.center.z < y.coll.bounds.center.z)  {
				return -1;
			} else {
				return 0;
			}
		}
	}
	
	public float Intensity;
	
	public Texture2D FlashlightTexture;
	
	public Texture2D PlayerLightTexture;
	
	public Texture2D RoundLightTexture;
	
	public Shader Shader;
	
	public bool FlashlightOn;
	
	public float FlashlightIntensity = 1f;
	
	public float PlayerlightIntensity = 1f;
	
	public float PlayerLightRadius = 4f;
	
	public float FlashlightRadius = 8f;
	
	public float IntensityCap = 4f;
	
	public AnimationCurve RemapCurve;
	
	private Texture2D curveTex;
	
	private Transform shoulderPivot;
	
	private Transform lightOverlay;
	
	private Transform flashlightTransform;
	
	private Material material;
	
	private LightManager lightManager;
	
	private LightOverlayComparer comparer = new LightOverlayComparer();
	
        void Start()
	{
		events_manager.onPlayerStarting += new events_manager.playerDidSth(PlayerStarting);
		events_manager.WeaponEquipped += new events_manager.EquipWeaponDelegate(WeaponEquipped);
		
		GameObject pivot = GameObject.FindGameObjectWithTag("shoulderPivot");
		if (pivot != null)
		{
			shoulderPivot = pivot.transform;
		}
		
		GameObject overship = GameObject.FindGameObjectWithTag("PlayerLightOverlay");
		if (overship != null)
		{
			lightOverlay = overship.transform;
		}
		
		lightManager = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>();
	}
	
	  /// <summary>
	  /// Samples RemapCurve across its whole time span into curveTex, so pixel i*255 holds the
	  /// curve at time i*range. It returns 1/range, so the default curve, whose range is 2, gives
	  /// 0.5. It needs curveTex, which CheckResources creates.
	  /// </summary>
	  public float UpdateCurve()
	  {
		float range = 1f;
		
		if (RemapCurve == null)
		{
			// default to a linear one
			RemapCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 1));
		}
		
		if (RemapCurve != null)
		{
			
			if (RemapCurve.length > 0)
			{
				// Time of the last key, since AnimationCurve keeps its keys sorted by time.
				range = RemapCurve[RemapCurve.length - 1].time;
			}
			
			for (float i = 0.0f; i <= 1.0f; i += (1.0f / 255.0f)) {
                        float c = RemapCurve.Evaluate(i * 1.0f * range);
   
                        curveTex.SetPixel((int)Mathf.Floor(i * 255.0f), 0, new Color(c, c, c));
			}
		        curveTex.Apply();
		}
		return (1f / range);
	}
	
	private void WeaponEquipped(Weapon weapon)
	{
		// From this point SetFlashlight follows the flashlight on the newly equipped weapon's
		// model.
		flashlightTransform = weapon.Model.Flashlight.transform;
	}
	
	private void PlayerStarting(GameObject player)
	{
		// Finds the tagged objects again when a player spawns, because Start may have run before
		// they existed.
		shoulderPivot = GameObject.FindGameObjectWithTag("shoulderPivot").transform;
		lightOverlay = GameObject.FindGameObjectWithTag("PlayerLightOverlay").transform;
	}

	public override bool CheckResources()
	{
		CheckSupport(false);
		
		// The material is built from Shader and reused across frames. curveTex is created once as
		// a 256x1 linear texture with bilinear, clamped sampling that is kept out of saving.
		material = CheckShaderAndCreateMaterial(Shader, material);
		if (curveTex == null) 
		{
			curveTex = new Texture2D(256, 1, TextureFormat.ARGB32, false, true);
			curveTex.filterMode = FilterMode.Bilinear;
			curveTex.wrapMode = TextureWrapMode.Clamp;
			curveTex.hideFlags = HideFlags.DontSave;
		}
		
		if (!isSupported) {
			ReportAutoDisable();
		}
                return isSupported;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
		// Make sure that the player was instantiated
		if (shoulderPivot == null) {
			Graphics.Blit(source, destination);
			return;
		}
		
                // Without support the frame is copied unchanged.
                if (!CheckResources())
		{
                	Graphics.Blit(source, destination);
                	return;
		}
		
		// CheckResources must run before UpdateCurve, because it creates the curveTex that
		// UpdateCurve writes.
		SetLights();
		
		SetTemporaryLight();
		
		material.SetFloat("_IntensityCap", IntensityCap);
		
		material.SetTexture("_RoundLightTex", RoundLightTexture);
		
		material.SetFloat("_Intensity", Intensity);
		
		float range = UpdateCurve();
		
		material.SetFloat("_RangeScale", range);
		
		material.SetTexture("_Curve", curveTex);
		
		SetPlayerLight();
		
		SetFlashlight();
		
                Graphics.Blit(source, destination, material);
        }
	
	private void SetLights()
	{
		// List down all visible light overlays
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		// Only static lights inside the main camera's frustum are considered, and the returned
		// list is sorted in place.
		List<LightOverlay> visibleLights = lightManager.VisibleStaticLights(planes);
		
		// Only four static lights are supported at the moment
		int maxLights = 4;
		int count = Mathf.Min(visibleLights.Count, maxLights);
		
		visibleLights.Sort(comparer);
		
		for (int i = 0; i < count; i++)
		{
			LightOverlay ol = visibleLights[i];
			
			Bounds b = new Bounds(ol.coll.bounds.center, ol.coll.bounds.size);
			
			Matrix4x4 t;
			
			// Viewport positions are shifted by -0.5 so the screen centre becomes 0;
			// CreateLightMatrix adds the 0.5 back after scaling.
			Vector3 center = camera.WorldToViewportPoint(b.center) - new Vector3(0.5f, 0.5f);
			Vector3 from = new Vector3(b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z);
			Vector3 to = new Vector3(b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z);
			Vector3 fromVP = camera.WorldToViewportPoint(from);
			Vector3 toVP = camera.WorldToViewportPoint(to);
			
			// Reciprocal of the light's on-screen width and height: a light spanning a quarter of
			// the viewport width gives sizeX 4, so its bounds fill the 0..1 texture range.
			float sizeX = 1f / Mathf.Abs(toVP.x - fromVP.x);
			float sizeY = 1f / Mathf.Abs(toVP.y - fromVP.y);
			
			CreateLightMatrix(center, new Vector2(sizeX, sizeY), out t);
			
			material.SetMatrix("_Light" + i + "Transform", t);
			material.SetFloat("_EnableLight" + i, 1);
			
			if (visibleLights[i].Light != null) {
				// A real Light scales the overlay intensity by light.intensity / 8, so light
				// intensity 4 with overlay Intensity 1 gives 0.5; without a Light the overlay
				// Intensity is used as it is.
				material.SetFloat("_Light" + i + "Intensity", (visibleLights[i].Light.intensity /  8f) * visibleLights[i].Intensity);
			} else {
				material.SetFloat("_Light" + i + "Intensity", visibleLights[i].Intensity);
			}
		}
		
		// Disable the unused lights
		for (int i = count; i < maxLights; i++)
		{
			// Slots from count up to 3 are switched off so lights from an earlier frame do not
			// linger.
			material.SetFloat("_EnableLight" + i, 0);
		}
	}
	
	private void SetTemporaryLight()
	{
	}
	
	private void SetFlashlight()
	{
		if (FlashlightOn && flashlightTransform != null)
		{
			Vector3 direction = flashlightTransform.TransformDirection(new Vector3(1f, 0f, 0f));
			Vector3 projected = direction;
			
			// The angle is rigt now approximated, project the vector to the screen space
			float angle = 0f;
			
			// Hack for weird instances when flashlight is flipped ...
			angle = Mathf.Atan2(projected.y, projected.x);
			
			// The flashlight points along its local +x axis, and this angle turns the texture to
			// match in the screen plane: pointing right gives 180 degrees and pointing up gives
			// 90.
			angle = -angle * Mathf.Rad2Deg + 180f;
			Quaternion rotation = Quaternion.AngleAxis(angle, new Vector3(0f, 0f, 1f));
			
			Vector3 center = new Vector3(flashlightTransform.position.x, flashlightTransform.position.y, flashlightTransform.position.z);
			Vector3 vcenter = camera.WorldToViewportPoint(center) - new Vector3(0.5f, 0.5f, 0f);

			// Scales the texture so a square reaching FlashlightRadius world units each way from
			// the flashlight fills it.
			Vector2 scale = CalculateScale(center - new Vector3(FlashlightRadius, FlashlightRadius, 0f), center + new Vector3(FlashlightRadius, FlashlightRadius, 0f));
			Vector2 flip;
			
			// Hack, for weird cases where shader flips the texture
			if (direction.x > 0) {
				// The texture's y is flipped whenever the flashlight faces +x.
				flip = new Vector2(1f, -1f);
			} else {
				flip = new Vector2(1f, 1f);
			}
			
			Matrix4x4 t;
			CreateTextureMatrix(vcenter, rotation, scale, flip, out t);
			material.SetMatrix("_FlashlightTransform", t);
			// Transform to the space of the texture so that the shadow falloff is
			// correct only alongside the ray direction
			Vector3 p = t.MultiplyPoint(camera.WorldToViewportPoint(center));

			// Casts a ray in the screen plane (z removed) up to 10 units against the LevelGeometry
			// layer only. The distance to a hit is measured in texture space, while a miss uses
			// 10.
			int layer = 1 << LayerMask.NameToLayer("LevelGeometry");
			
			RaycastHit hit;
			Vector3 dir = direction;
			dir.z = 0f;
			
			float dist = 0f;
			
			if (Physics.Raycast(center, dir, out hit, 10f, layer))
			{
				Vector3 pp = t.MultiplyPoint(camera.WorldToViewportPoint(hit.point));
				
				Vector2 p2 = new Vector2(p.x, p.y);
				Vector2 p3 = new Vector2(pp.x, pp.y);
				
				dist = (p3 - p2).magnitude;
			} else {
				dist = 10f;
			}
			
			// 0.1 is added to the distance before the shader receives it.
			material.SetFloat("_Distance", dist + 0.1f);
			
			material.SetVector("_Point", p);
			material.SetFloat("_FlashlightOn", 1f);
			material.SetFloat("_FlashlightIntensity", FlashlightIntensity);
			material.SetTexture("_FlashlightTex", FlashlightTexture);
		} else {
			material.SetFloat("_FlashlightOn", 0f);
		}
	}
	
	private void SetPlayerLight()
	{
		Vector3 vcenter;
		if (lightOverlay != null) {
			// Since _Point is on the texture space, transform it to the Viewport space
			vcenter = camera.WorldToViewportPoint(lightOverlay.position) - new Vector3(0.5f, 0.5f, 0f);
		} else {
			// Light overlay is not present
			// Just use some dummy values for now
			vcenter = new Vector3(0.5f, 0.5f, 0f);
			// Without a player light overlay this frame uses a centred dummy position, and the
			// camera's own transform is stored instead, so later frames take the first branch
			// using the camera's position.
			lightOverlay = transform;
		}

		// Same scaling as the flashlight, using PlayerLightRadius.
		Vector2 scale = CalculateScale(lightOverlay.position - new Vector3(PlayerLightRadius, PlayerLightRadius, 0), lightOverlay.position + new Vector3(PlayerLightRadius, PlayerLightRadius, 0));
		
		Matrix4x4 t;
		CreateTextureMatrix(vcenter, Quaternion.identity, scale, Vector2.one, out t);
		
		material.SetMatrix("_PlayerlightTransform", t);
		material.SetFloat("_PlayerlightIntensity", PlayerlightIntensity);
		material.SetTexture("_PlayerLightTex", PlayerLightTexture);
	}
	
	/// <summary>
	/// Returns the reciprocal viewport width and height of the world box between min and max.
	/// </summary>
	private Vector2 CalculateScale(Vector3 min, Vector3 max)
	{
		Vector3 minVP = camera.WorldToViewportPoint(min);
		Vector3 maxVP = camera.WorldToViewportPoint(max);
		
		float sizeX = 1f / Mathf.Abs(maxVP.x - minVP.x);
		float sizeY = 1f / Mathf.Abs(maxVP.y - minVP.y);
			
		return new Vector2(sizeX, sizeY);
	}
	
	// Creates a 4x4 transformation matrix for sampling from a secondary texture (the "stencil texture")
	private void CreateTextureMatrix(Vector3 position, Quaternion rotation, Vector2 scale, Vector2 flip, out Matrix4x4 matrix)
	{
		Vector3 translate = new Vector3(0.5f, 0.5f, 0);
		
		Matrix4x4 pivotMatrix = Matrix4x4.TRS(-translate, Quaternion.identity, Vector3.one);
		Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(scale.x, scale.y, 1));
		Matrix4x4 invPivotMatrix = Matrix4x4.TRS(translate, Quaternion.identity, Vector3.one);
		Matrix4x4 translateMatrix = Matrix4x4.TRS(-position, Quaternion.identity, Vector3.one);
		Matrix4x4 flipMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(flip.x, flip.y, 1));
		
		// Applied right to left: subtract position, subtract 0.5, rotate and scale, flip, add 0.5.
		// With position c - 0.5 for a viewport centre c and scale 1/w, point c maps to 0.5 and c +
		// w/2 maps to 1 along that axis.
		matrix = invPivotMatrix * flipMatrix * rotationMatrix * pivotMatrix * translateMatrix;
	}
	
	private void CreateLightMatrix(Vector3 position, Vector2 scale, out Matrix4x4 matrix) {
		Vector3 translate = new Vector3(0.5f, 0.5f, 0);
		
		Matrix4x4 pivotMatrix = Matrix4x4.TRS(-translate, Quaternion.identity, Vector3.one);
		Matrix4x4 rotationMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale.x, scale.y, 1));
		Matrix4x4 invPivotMatrix = Matrix4x4.TRS(translate, Quaternion.identity, Vector3.one);
		Matrix4x4 translateMatrix = Matrix4x4.TRS(-position, Quaternion.identity, Vector3.one);
		
		// The same chain as CreateTextureMatrix, with no rotation or flip.
		matrix = invPivotMatrix * rotationMatrix * pivotMatrix * translateMatrix;
	}
}
