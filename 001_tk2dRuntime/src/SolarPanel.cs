/*
 * Builds charge from rises in the sibling LightSensitivity's annoyanceLevel, capped at MaxCharge.
 * It keeps both the charge and the last level seen in WorldState, under ids built from this game
 * object.
 */
using UnityEngine;

public class SolarPanel : MonoBehaviour
{
	public float MaxCharge = 100;
	public float Charge;

	private LightSensitivity lightSensitivity;

	private float prevAnnoyanceLevel;

	private string chargeId;
	private string prevAnnoyanceLevelId;

	/// <summary>
	/// The sensor level is zeroed as well; otherwise the next Update would count its old value as a
	/// fresh rise from zero.
	/// </summary>
	public void Reset()
	{
		Debug.Log("Reset");
		Charge = 0;
		prevAnnoyanceLevel = 0;
		lightSensitivity.annoyanceLevel = 0;
	}

	private void Start()
	{
		lightSensitivity = GetComponent<LightSensitivity>();

		chargeId = utils.Id(gameObject, "SolarPanel", "Charge");
		prevAnnoyanceLevelId = utils.Id(gameObject, "SolarPanel", "prevAnnoyanceLevel");

		Load();
	}
	
	private void Update()
	{
		// Only increases count. If the level goes from 3 to 5, Charge gains 2 and 5 is stored. A
		// drop leaves prevAnnoyanceLevel at the higher value, so charging resumes only once the
		// level passes it again.
		float delta = lightSensitivity.annoyanceLevel - prevAnnoyanceLevel;
		if (delta > 0)
		{
			Charge = Mathf.Clamp(Charge + delta, 0, MaxCharge);
			
			prevAnnoyanceLevel = lightSensitivity.annoyanceLevel;
			Save();
		}
	}

	private void Load()
	{
		float floatState;
		if ( WorldState.Instance.GetFloatState(chargeId, out floatState) )
			Charge = floatState;

		if ( WorldState.Instance.GetFloatState(prevAnnoyanceLevelId, out floatState) )
			prevAnnoyanceLevel = floatState;
	}

	private void Save()
	{
		WorldState.Instance.SaveFloatState(chargeId, Charge);
		WorldState.Instance.SaveFloatState(prevAnnoyanceLevelId, prevAnnoyanceLevel);
	}
}
