/*
 * Animates a GameObject's position, scale or Euler angles from a start value to a target over a
 * given time, with a choice of easing curves. Tween resolves the engine, the start value and the
 * target, swapping them for backwards tweens, and queues a _Tween. Update advances each queued
 * tween every frame and removes finished ones, while looping tweens rewind instead. The reset
 * callback fires on construction and on each loop, started fires when progress is zero, and
 * finished fires on completion or on StopTweensFor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TweenEngine : MonoBehaviour
{
	public delegate void TweenCallback();

	/// <summary>
	/// Fraction of the way the x angle moves toward the heading on each processAngles call, so
	/// turning is smoothed over frames.
	/// </summary>
	private const float ANGLEROTATE = 0.1f;
	private List<_Tween> tweens = new List<_Tween>();
		
	#region Accessors	

	private static TweenEngine singleton = null;
	/// <summary>
	/// Finds the engine on the object tagged CameraController once and caches it for objects that
	/// carry no engine of their own.
	/// </summary>
	private static TweenEngine Get()
	{
		if (singleton == null)
		{
			singleton = GameObject.FindGameObjectWithTag("CameraController").GetComponent<TweenEngine>();
		}
		return singleton;
	}

	#endregion
	
	#region PublicApi	
	
	public static void Tween(TweenType tweenType,
	                         GameObject obj,
	                         Vector3 target,
	                         float time,
	                         TweenEaseType tweenEaseType = TweenEaseType.Linear,
	                         TweenFlags flags = TweenFlags.None,
	                         float sharpness = 0,
	                         TweenCallback started = null,
	                         TweenCallback reset = null,
	                         TweenCallback finished = null)
	{
		TweenEngine engine = obj.GetComponent(typeof(TweenEngine)) as TweenEngine;
		if (engine == null)
			engine = Get();
		
		// immediate, non UI movement
		if (time <= 0)
		{
			// Unless we're going backwards, piece should only go to target
			if ((flags & TweenFlags.Backwards) != TweenFlags.Backwards)
				SetObjectTweenVar(obj, tweenType, (flags & TweenFlags.RelativeToParent) == TweenFlags.RelativeToParent, target);
			
			return;
		}
		
		Vector3 startPosition = GetObjectTweenVar(obj, tweenType, (flags & TweenFlags.RelativeToParent) == TweenFlags.RelativeToParent);
		Vector3 actualStart;
		Vector3 actualTarget;
		
		// Backwards jumps to target now and animates back to the old value. For example, current x
		// 5 and target 0 plays from 0 to 5.
		if ((flags & TweenFlags.Backwards) == TweenFlags.Backwards)
		{
			SetObjectTweenVar(obj, tweenType, (flags & TweenFlags.RelativeToParent) == TweenFlags.RelativeToParent, target);
			actualStart = target;
			actualTarget = startPosition;
		}
		else
		{
			actualStart = startPosition;
			actualTarget = target;
		} 
		
		// Progress per second: a time of 2 gives 0.5, so deltaT reaches 1 after two seconds.
		float velocity = 1.0f / time;
		engine.AddTween(tweenType, obj, actualStart, actualTarget, velocity, tweenEaseType, started, reset, finished, flags);
	}
	
	public static void StopTweensFor(GameObject target)
	{
		TweenEngine engine = target.GetComponent(typeof(TweenEngine)) as TweenEngine;
		if (engine == null)
			engine = Get();
		
		int count = engine.tweens.Count;
		
		// Walking backwards lets RemoveAt run without shifting unvisited entries. Each stopped
		// tween still fires its finished callback.
		for (int i = count - 1; i >= 0; i--)
			if (engine.tweens[i].Target == target)
		{
			engine.tweens[i].InvokeCompleteCallback();
			engine.tweens.RemoveAt(i);
		}
	}
	#endregion
	
	#region StaticHelpers
	private static float CosLerp(float a, float b, float t)
	{
		// Cosine ease: t 0.25 gives f about 0.146 and t 0.5 gives 0.5, so the motion starts and
		// ends slowly.
		float f = (1f - Mathf.Cos(t * Mathf.PI)) * 0.5f;
		return a * (1f - f) + b * f;
	}
	
	private static Vector3 CosLerp(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(CosLerp(a.x, b.x, t), CosLerp(a.y, b.y, t), CosLerp(a.z, b.z, t));
	}
	
	private static Vector3 EulerAngleLerp(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(Mathf.LerpAngle(a.x, b.x, t), Mathf.LerpAngle(a.y, b.y, t), Mathf.LerpAngle(a.z, b.z, t));
	}
	
	private static float OutExpo(float a, float b, float t)
	{
		b -= a;

		// Exponential ease-out: t 0.1 is already halfway, and t 1 reaches only 1 - 2^-10 of the
		// span. RunUpdate then snaps the value to the exact target.
		return b * (-Mathf.Pow(2, -10 * t / 1) + 1) + a;
	}
	
	private static Vector3 OutExpo(Vector3 a, Vector3 b, float t)
	{
		return new Vector3(OutExpo(a.x, b.x, t), OutExpo(a.y, b.y, t), OutExpo(a.z, b.z, t));
	}
	
	private static Vector3 GetObjectTweenVar(GameObject obj, TweenType tweenType, bool relative)
	{
		switch (tweenType)
		{
		case TweenType.Move:
			if (relative)
				return obj.transform.localPosition;
			else
				return obj.transform.position;
		case TweenType.Scale:
			if (relative)
				return obj.transform.localScale;
			else
				throw new Exception("Cannot do ScaleTo tween on absolute scale");
		case TweenType.Rotate:
			if (relative)
				return obj.transform.eulerAngles;
			else
				return obj.transform.localEulerAngles;
		}
		
		return Vector3.zero;
	}
	
	private static void SetObjectTweenVar(GameObject obj, TweenType tweenType, bool relative, Vector3 newValue)
	{
		// A destroyed object tests false here, so a tween whose target was destroyed writes
		// nothing.
		if (!obj)
			return;
		
		switch (tweenType)
		{
		case TweenType.Move:
			if (relative)
				obj.transform.localPosition = newValue;
			else
				obj.transform.position = newValue;
			break;
		case TweenType.Scale:
			if (relative)
				obj.transform.localScale = newValue;
			else
				throw new Exception("Cannot do ScaleTo tween on absolute scale");
			break;
		case TweenType.Rotate:
			if (relative)
				obj.transform.eulerAngles = newValue;
			else
				obj.transform.localEulerAngles = newValue;
			break;
		}
	}
	#endregion
	
	#region MonoBehaviorMethods	
	private void Start()
	{
	}
	#endregion
	
	#region Methods	
	private void AddTween(TweenType tType, GameObject target, Vector3 startPos, Vector3 endPos, float twVelocity, TweenEaseType tEaseType, TweenCallback started, TweenCallback reset, TweenCallback finished, TweenFlags flags)
	{
		tweens.Add(new _Tween(tType, target, startPos, endPos, twVelocity, tEaseType, started, reset, finished, flags));
	}
	
	private void Update()
	{
		int count = tweens.Count;
		
		// Counting down allows in-place removal. Tweens added by callbacks during this loop sit
		// past count and first run next frame.
		for (int i = count - 1; i >= 0; i--)
		{
			if (tweens[i].RunUpdate())
				tweens.RemoveAt(i);
		}
	}
	#endregion
	
	#region Tween class
	private class _Tween
	{
		#region Properties
		private Vector3 startPosition = Vector3.zero;
		private Vector3 targetPosition = Vector3.zero;
		private float tweenVelocity = 1f;
		/// <summary>
		/// Progress from 0 to 1, where 1 means complete.
		/// </summary>
		private float deltaT = 0f;
		public GameObject Target{ get { return gameObject; } }
		#endregion
		
		#region Fields
		private GameObject gameObject;
		private TweenType tweenType;
		private TweenFlags tweenFlags;
		private TweenEaseType tweenEaseType;
		/// <summary>
		/// Last real-time stamp, used only by UI tweens so they keep advancing when timeScale is
		/// zero.
		/// </summary>
		private float uiTime;
		private TweenCallback startedCallback;
		private TweenCallback completeCallback;
		private TweenCallback resetCallback;
		#endregion
		
		Vector3 position;
		
		#region Constructors
		public _Tween(TweenType tType, GameObject target, Vector3 startPos, Vector3 endPos, float twVelocity, TweenEaseType tEaseType, TweenCallback started, TweenCallback reset, TweenCallback finished, TweenFlags flags)
		{
			gameObject = target;
			
			tweenType = tType;
			tweenVelocity = twVelocity;
			startPosition = startPos;
			targetPosition = endPos;
			tweenEaseType = tEaseType;
			startedCallback = started;
			completeCallback = finished;
			resetCallback = reset;
			tweenFlags = flags;

			// Always reset the object to the first value they should display 
			InvokeResetCallback();
			
			// Get our time
			uiTime = Time.realtimeSinceStartup;
		}
		#endregion
		
		public void InvokeCompleteCallback()
		{
			if (completeCallback != null)
				completeCallback();
		}
		
		public void InvokeStartedCallback()
		{
			if (startedCallback != null)
				startedCallback();
		}
		
		public void InvokeResetCallback()
		{
			if (resetCallback != null)
				resetCallback();
		}
		
		public bool RunUpdate()
		{
			// This also fires again after each loop rewind, and on any frame where progress is
			// still zero, for example a non-UI tween while timeScale is 0.
			if (deltaT == 0) 
				InvokeStartedCallback();
			
			float velocity = 0;
			if ((tweenFlags & TweenFlags.UI) == TweenFlags.UI) 
			{
				float realtime = Time.realtimeSinceStartup;
				velocity = tweenVelocity * (realtime - uiTime);
				uiTime = realtime;
			} else {
				// For example, a velocity of 0.5 with deltaTime 0.01 and timeScale 0.5 adds
				// 0.0025.
				velocity = tweenVelocity * Time.deltaTime * Time.timeScale;
			}
			
			deltaT += velocity;
			
			// Overshoot is discarded by writing the exact target. Finished runs before any loop
			// rewind, so a looping tween reports completion every cycle.
			if (deltaT >= 1)
			{
				UpdateValue(targetPosition);
				
				InvokeCompleteCallback();
				
				if ((tweenFlags & TweenFlags.Looping) == TweenFlags.Looping)
				{
					UpdateValue(startPosition);
					deltaT = 0;
					
					InvokeResetCallback();
					
					return false;
				}
				
				// True tells Update to remove the tween, while the looping branch returns false to
				// keep it.
				return true;
			}
			
			Vector3 newValue;
			switch (tweenEaseType)
			{
				case TweenEaseType.Linear:
					newValue = processLinearTween();
					break;
				case TweenEaseType.Cosine:
					newValue = processCosineTween();
					break;
				case TweenEaseType.Cubic:
					newValue = processCubicTween();
					break;
				case TweenEaseType.OutExpo:
					newValue = processOutExpoTween();
					break;
				default:
					newValue = Vector3.zero;
					throw new System.Exception(string.Format("Unhandled tween ease type ({0})", tweenEaseType));
			}
			
			UpdateValue(newValue);
						
			// process object rotations if told to
			if ((tweenFlags & TweenFlags.TurnToFace) == TweenFlags.TurnToFace)
				processAngles();
			
			return false;
		}
		
		/// <summary>
		/// Points the object at the target, then moves its x angle a tenth of the way toward the
		/// heading minus 90 degrees. The heading is atan2(x, y) of the whole start-to-target
		/// offset.
		/// </summary>
		private void processAngles()
		{
			Vector3 relative = targetPosition - startPosition;
			float rotation = Mathf.Atan2(relative.x, relative.y);

			float x = gameObject.transform.eulerAngles.x;
			float y = rotation * Mathf.Rad2Deg;
			gameObject.transform.LookAt(targetPosition);
			gameObject.transform.eulerAngles = new Vector3(Mathf.LerpAngle(x, y - 90, ANGLEROTATE), gameObject.transform.eulerAngles.y, gameObject.transform.eulerAngles.z);
		}
		
		private Vector3 processLinearTween()
		{
			if (tweenType == TweenType.Rotate)
				return EulerAngleLerp(startPosition, targetPosition, deltaT);
			return Vector3.Lerp(startPosition, targetPosition, deltaT);
		}
		
		private Vector3 processCosineTween()
		{
			// Rotations ease the blend factor and then lerp each angle the short way round, so 350
			// to 10 passes through 0 rather than 180.
			if (tweenType == TweenType.Rotate)
				return EulerAngleLerp(startPosition, targetPosition, CosLerp(0f, 1f, deltaT));
			return CosLerp(startPosition, targetPosition, deltaT);
		}
		
		private Vector3 processCubicTween()
		{
			if (tweenType == TweenType.Rotate)
				return EulerAngleLerp(startPosition, targetPosition, CosLerp(0f, 1f, deltaT));
			return CosLerp(startPosition, targetPosition, deltaT);
		}
		
		private Vector3 processOutExpoTween()
		{
			if (tweenType == TweenType.Rotate)
				return EulerAngleLerp(startPosition, targetPosition, OutExpo(0f, 1f, deltaT));
			return OutExpo(startPosition, targetPosition, deltaT);
		}
		
		private void UpdateValue(Vector3 newValue)
		{
			SetObjectTweenVar(gameObject, tweenType, (tweenFlags & TweenFlags.RelativeToParent) == TweenFlags.RelativeToParent, newValue);
		}
	}
	
	#endregion
}
