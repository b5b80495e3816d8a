using System;
using UnityEngine;

/// <summary>
/// One room of the local map, a quad lying over the level at the same x and y. It shows once the
/// player has been inside it; its state is saved by scr_LevelManager under its Index.
/// </summary>
public class MapUnit : MonoBehaviour
{
	/// <summary>
	/// Saved as int. An impossible unit cannot be discovered until a MapUnlockObject makes it
	/// unexplored.
	/// </summary>
	public enum discovery
	{
		unexplored,
		explored,
		impossible
	}

	/// <summary>
	/// The unit's rectangle in the x/y plane, edges included.
	/// </summary>
	[Serializable]
	public struct AABB
	{
		public float xmin, xmax, ymin, ymax, width, height;

		public AABB(Vector3 center, Vector3 size)
		{
			width = Mathf.Abs(size.x);
			height = Mathf.Abs(size.y);
			xmin = center.x - width * 0.5f;
			xmax = center.x + width * 0.5f;
			ymin = center.y - height * 0.5f;
			ymax = center.y + height * 0.5f;
		}

		public bool containsObject(float x, float y)
		{
			return x >= xmin && x <= xmax && y >= ymin && y <= ymax;
		}
	}

	/// <summary>
	/// Unique per level, from 0 up to the number of units less one.
	/// </summary>
	public int Index;

	public discovery blockState = discovery.unexplored;

	public Color Colour = Color.white;
	public Color PlayerBlockColour = Color.green;

	[HideInInspector]
	public AABB box;

	private bool isPlayerBlock;

	void Awake()
	{
		// Built here so mapBuilder's Start finds it; the quad's scale is its size.
		box = new AABB(transform.position, transform.localScale);
		SetState(blockState);
	}

	public void SetState(discovery state)
	{
		// Unlocking the unit the player stands in discovers it at once.
		if (state == discovery.unexplored && isPlayerBlock)
		{
			state = discovery.explored;
		}

		bool discovered = state == discovery.explored && blockState != discovery.explored;
		blockState = state;
		renderer.enabled = blockState == discovery.explored;
		if (discovered)
		{
			events_manager.mapUnitReports(this);
		}
	}

	public void SetPlayerBlock(bool playerBlock)
	{
		isPlayerBlock = playerBlock;
		renderer.material.color = playerBlock ? PlayerBlockColour : Colour;
		if (playerBlock && blockState == discovery.unexplored)
		{
			SetState(discovery.explored);
		}
	}
}
