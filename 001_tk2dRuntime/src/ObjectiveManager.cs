using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows where the objectives of the loaded level are, as reported by their story_triggers, and
/// which one the objective pointers lead to.
/// </summary>
public class ObjectiveManager : MonoBehaviour
{
	public class ObjectiveTarget
	{
		public string Level;
		public Vector3 Position;
	}

	private SortedDictionary<int, Vector3> positions = new SortedDictionary<int, Vector3>();

	/// <summary>
	/// The objective in progress with the lowest id among those whose position is known; null when
	/// there is none.
	/// </summary>
	public ObjectiveTarget CurrentObjective
	{
		get
		{
			foreach (KeyValuePair<int, Vector3> pair in positions)
			{
				story_objective obj;
				if (story_storage.objectives.TryGetValue(pair.Key, out obj) && obj.GetState() == storyStates.inprogress)
				{
					return new ObjectiveTarget { Level = obj.level_name, Position = pair.Value };
				}
			}
			return null;
		}
	}

	public void SetObjectivePosition(int id, Vector3 position)
	{
		positions[id] = position;
	}
}
