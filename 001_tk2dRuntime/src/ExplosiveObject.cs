/*
 * Models a fired explosive that spawns its Payload prefab and deactivates itself on detonation. It
 * can carry a dynamic light from the LightManager that follows it and is released when it
 * explodes. Detonation comes from a collision or a timer, and triggers nearby damage-activated
 * receivers in level geometry.
 */
using UnityEngine;

public class ExplosiveObject : MonoBehaviour
{
	public GameObject Payload;
	public float DetonationTime = 3.0f;
	public bool UseLightOverlay = true;
	public float LightOverlayIntensity = 2.0f;
	public bool BouncesBeforeDetonation = false;
	
	private float _detonationTimer = 0.0f;
	private DynamicLightOverlay overlay = null;
	private LightManager lightManager;
	
	void Start()
	{
		// The timer counts down from DetonationTime and keeps going negative. Update detonates at
		// -DetonationTime, so 3 gives a 6 s fuse, while a bounce can detonate once the timer is
		// below zero.
		_detonationTimer = DetonationTime;
		
		if (UseLightOverlay)
		{
			lightManager = GameObject.FindGameObjectWithTag("LightManager").GetComponent<LightManager>();
			overlay = lightManager.AcquireDynamicLight();
			overlay.Position = transform.position;
			overlay.Intensity = LightOverlayIntensity;
			overlay.Width = 4.0f;
			overlay.Height = 4.0f;
			overlay.Color = new Color(1.0f, 1.0f, 1.0f);
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		DMObjectReceiver dmObjRecv = collision.transform.GetComponent<DMObjectReceiver>();
		
		if (dmObjRecv != null && dmObjRecv.activatedByDamage)
		{
            events_manager.NotificationAdd(84);
			dmObjRecv.processImpact();
			Explode(Payload);
			gameObject.SetActive(false);
		}
		else if (BouncesBeforeDetonation)
		{
			DamageableEntity de = collision.transform.GetComponent<DamageableEntity>();
			if (de)
			{
				Explode(Payload);
				gameObject.SetActive(false);
			}
			else
			{
				if (_detonationTimer < 0.0f)
				{
					Explode(Payload);
					gameObject.SetActive(false);
				}
			}
		}
		else
		{
			Explode(Payload);
			gameObject.SetActive(false);
		}
	}
	
	void Explode(GameObject o)
	{
		// Triggers receivers within 2 units that are on the LevelGeometry layer.
		var sphere = Physics.OverlapSphere( gameObject.transform.position, 2.0f, 1 << LayerMask.NameToLayer( "LevelGeometry" ) );
		
		foreach(Collider collider in sphere)
		{
			DMObjectReceiver dmObjRecv = collider.gameObject.GetComponent<DMObjectReceiver>();
			if (dmObjRecv!= null && dmObjRecv.activatedByDamage)
			{
                events_manager.NotificationAdd(84);
				dmObjRecv.processImpact();
			}
		}
		
		
		Instantiate(Payload, transform.position, Quaternion.identity);
		if (lightManager != null)
		{
			lightManager.ReleaseDynamicLight(overlay);
		}
	}
	
	void Update()
	{
		if (overlay != null)
		{
			overlay.Position = transform.position;
		}
		
		_detonationTimer = _detonationTimer - Time.deltaTime;
		
		if (_detonationTimer < -DetonationTime)
		{
			Explode(Payload);
			gameObject.SetActive(false);
		}
	}
}
