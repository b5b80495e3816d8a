// Stand-in for the iTween asset: iTween, a tween component put on its target by the static starters.
using System.Collections;
using UnityEngine;

/// <summary>
/// One tween a component; a new tween of the same kind on an object replaces the running one.
/// Values move linearly over "time" seconds (game time) after "delay" seconds; at the end
/// "oncomplete" is sent to "oncompletetarget" (default: the target).
/// </summary>
public class iTween : MonoBehaviour
{
	private enum Kind { Move, Rotate, Fade }

	private Kind kind;
	private float time;
	private float delay;
	private float elapsed;
	private bool started;
	private bool finished;
	private string oncomplete;
	private GameObject oncompletetarget;

	private Vector3[] pathArgument;
	private Vector3[] path;
	private float[] pathDistances;
	private Quaternion fromRotation;
	private Quaternion toRotation;
	private float fromAlpha;
	private float toAlpha;

	/// <summary>Pairs of name and value into a Hashtable.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves the target along "path" (Vector3[], world positions), from where it is.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Move, args);
		tween.pathArgument = (Vector3[])args["path"];
	}

	public static void RotateTo(GameObject target, Vector3 rotation, float time)
	{
		iTween tween = Launch(target, Kind.Rotate, Hash("time", time));
		tween.toRotation = Quaternion.Euler(rotation);
	}

	/// <summary>Fades the material colour alpha of the target's renderers and their children's.</summary>
	public static void FadeTo(GameObject target, float alpha, float time)
	{
		iTween tween = Launch(target, Kind.Fade, Hash("time", time));
		tween.toAlpha = alpha;
	}

	/// <summary>The current value moved toward the target by speed (a fraction a second) this frame.</summary>
	public static float FloatUpdate(float currentValue, float targetValue, float speed)
	{
		return currentValue + (targetValue - currentValue) * Mathf.Clamp01(speed * Time.deltaTime);
	}

	private static iTween Launch(GameObject target, Kind kind, Hashtable args)
	{
		foreach (iTween running in target.GetComponents<iTween>())
		{
			if (running.kind == kind && !running.finished)
			{
				running.finished = true;
				Destroy(running);
			}
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
		tween.oncomplete = args["oncomplete"] as string;
		tween.oncompletetarget = args["oncompletetarget"] as GameObject;
		return tween;
	}

	void Update()
	{
		if (finished)
			return;
		elapsed += Time.deltaTime;
		if (elapsed < delay)
			return;
		if (!started)
		{
			Begin();
			started = true;
		}
		float t = (time > 0f) ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(t);
		if (t < 1f)
			return;
		finished = true;
		Destroy(this);
		if (!string.IsNullOrEmpty(oncomplete))
			(oncompletetarget != null ? oncompletetarget : gameObject).SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
	}

	// Takes the start values when the tween starts to run.
	private void Begin()
	{
		switch (kind)
		{
			case Kind.Move:
				path = new Vector3[pathArgument.Length + 1];
				path[0] = transform.position;
				pathArgument.CopyTo(path, 1);
				pathDistances = new float[path.Length];
				for (int i = 1; i < path.Length; i++)
					pathDistances[i] = pathDistances[i - 1] + Vector3.Distance(path[i - 1], path[i]);
				break;
			case Kind.Rotate:
				fromRotation = transform.rotation;
				break;
			case Kind.Fade:
				Renderer first = GetComponentInChildren<Renderer>();
				fromAlpha = (first != null) ? first.material.color.a : 1f;
				break;
		}
	}

	private void Apply(float t)
	{
		switch (kind)
		{
			case Kind.Move:
				transform.position = PointOnPath(t * pathDistances[pathDistances.Length - 1]);
				break;
			case Kind.Rotate:
				transform.rotation = Quaternion.Slerp(fromRotation, toRotation, t);
				break;
			case Kind.Fade:
				float alpha = Mathf.Lerp(fromAlpha, toAlpha, t);
				foreach (Renderer r in GetComponentsInChildren<Renderer>())
				{
					Color c = r.material.color;
					c.a = alpha;
					r.material.color = c;
				}
				break;
		}
	}

	private Vector3 PointOnPath(float distance)
	{
		for (int i = 1; i < path.Length; i++)
		{
			if (distance <= pathDistances[i])
			{
				float span = pathDistances[i] - pathDistances[i - 1];
				return (span > 0f) ? Vector3.Lerp(path[i - 1], path[i], (distance - pathDistances[i - 1]) / span) : path[i];
			}
		}
		return path[path.Length - 1];
	}
}
