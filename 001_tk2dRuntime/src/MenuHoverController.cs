using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hover over the objects of one menu screen (T), which register themselves, by the mouse or by
/// gamepad steps. TSelf is the screen's own controller, the one Get returns.
/// </summary>
public abstract class MenuHoverController<TSelf, T> : MonoBehaviour where TSelf : MenuHoverController<TSelf, T> where T : MonoBehaviour
{
	/// <summary>
	/// Explicit navigation targets of one object; null means the nearest object in that direction.
	/// </summary>
	[Serializable]
	public struct ForcedNextObject
	{
		public T Up;
		public T Down;
		public T Left;
		public T Right;
	}

	public MenusMovementController Controller;

	public Camera MenuCamera;

	[HideInInspector]
	public List<T> ActionableObjects = new List<T>();

	protected static TSelf Instance;

	protected T currentHover;

	private LayerMask layerMask;

	public static TSelf Get()
	{
		return Instance;
	}

	void Awake()
	{
		Instance = (TSelf)this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	void Start()
	{
		layerMask = 1 << LayerMask.NameToLayer("Menu");
	}

	public void AddObject(T obj)
	{
		if (!ActionableObjects.Contains(obj))
		{
			ActionableObjects.Add(obj);
		}
	}

	public void RemoveObject(T obj)
	{
		ActionableObjects.Remove(obj);
		if (obj == currentHover)
		{
			currentHover = null;
		}
	}

	/// <summary>
	/// The objects the hover can reach now.
	/// </summary>
	protected abstract List<T> GetNavigableObjects();

	protected abstract T GetForcedNextObject(T obj, UINavDirection dir);

	protected abstract void StartHover(T obj);

	protected abstract void EndHover(T obj);

	protected void SetCurrentHover(T newHover)
	{
		if (newHover != currentHover)
		{
			if (currentHover != null)
			{
				EndHover(currentHover);
			}
			if (newHover != null)
			{
				StartHover(newHover);
			}
			Mouse.SetMouseInHotArea(newHover != null);
			currentHover = newHover;
		}
	}

	/// <summary>
	/// A forced target wins over the nearest object when it can be reached; with no object in that
	/// direction the hover stays.
	/// </summary>
	protected void Navigate(UINavDirection dir)
	{
		List<T> objects = GetNavigableObjects();
		T newHover = currentHover == null ? null : GetForcedNextObject(currentHover, dir);
		if (newHover == null || !objects.Contains(newHover))
		{
			newHover = utils.Sorters.GetNextObjectUI(dir, objects, currentHover, true);
		}
		SetCurrentHover(newHover ?? currentHover);
	}

	/// <summary>
	/// Hovers the object under the mouse on the "Menu" layer; with none the hover is cleared.
	/// </summary>
	protected bool CheckMouseHoverChange(out Vector3 hitPoint)
	{
		RaycastHit hit;
		T newHover = null;
		hitPoint = Vector3.zero;
		Ray ray = MenuCamera.ScreenPointToRay(Mouse.GetMousePosition());
		if (Physics.Raycast(ray, out hit, MenuCamera.farClipPlane, layerMask))
		{
			GameObject hitObject = hit.collider.gameObject;
			newHover = GetNavigableObjects().Find(x => x.gameObject == hitObject);
			hitPoint = hit.point;
		}
		SetCurrentHover(newHover);
		return newHover != null;
	}
}
