/*
 * Dispenser that spawns the item prefab at its opening on each click, up to a stored count. At
 * zero it goes inactive and refills to Capacity after RefillDelay seconds. While refilling, Update
 * counts the timer down and shows progress on the indicator in seven steps. It also saves the
 * timer and count to WorldState every frame, so a reload resumes mid-refill.
 */
using UnityEngine;

public class HealthpackDispenser : MonoBehaviour 
{
	
	public GameObject ItemPrefab;
	public Transform Opening;
	public int Capacity = 2;
	
	/// <summary>
	/// Fifteen minutes, in seconds (900).
	/// </summary>
	public float RefillDelay = 15.0f * 60.0f;
	
	public Renderer shell;
	public Renderer indicator;
	public Color InactiveColor = Color.red;
	public Color ActiveColor = Color.blue;

	private float timeRemainingUntilRefill;
	private int itemsRemaining;
	
	private string timeId;
	private string itemId;
	
	private DMObjectAccess access;
	
	public void Clicked()
	{
		if(itemsRemaining > 0)
		{
			Instantiate(ItemPrefab, Opening.position, Opening.rotation);
			itemsRemaining--;
		}
		
		// Checked after dispensing, so the click that takes the last item starts the refill; a
		// further click at zero resets the timer to the full delay.
		if(itemsRemaining == 0)
		{
			GrabAccess();
			
			access.ActiveSet(false);
			shell.material.SetColor("_EmissiveColor", InactiveColor);
			
			timeRemainingUntilRefill = RefillDelay;
		}
	}

	void GrabAccess()
	{
		if(access == null)
		{
			access = GetComponent<DMObjectAccess>();
		}
	}
	
	void Start ()
	{
		timeId = utils.Id(gameObject, "HealthpackDispenser", "timeRemainingUntilRefill");
		itemId = utils.Id(gameObject, "HealthpackDispenser", "itemsRemaining");
		
		Load();
	}
	
	void Update ()
	{
		if(timeRemainingUntilRefill > 0)
		{
			timeRemainingUntilRefill -= Time.deltaTime;
			float percentage = (RefillDelay - timeRemainingUntilRefill) / RefillDelay;
			
			// Example: a 900 s delay with 450 s left gives 0.5, times 7 floored to 3, so the
			// shader gets 3/7, about 0.43.
			float floored = Mathf.Floor(percentage * 7.0f);
			indicator.material.SetFloat("_percentageFilled", floored / 7.0f);
		
			if(timeRemainingUntilRefill <= 0)
			{
				itemsRemaining = Capacity;
				
				GrabAccess();
				access.ActiveSet(true);
				
				shell.material.SetColor("_EmissiveColor", ActiveColor);
			}
			
			Save();	
		}
	}

	void Load()
	{
		if(WorldState.Instance.GetFloatState(timeId, out timeRemainingUntilRefill) == false)
		{
			timeRemainingUntilRefill = 0.0f;
		}
		
		if(WorldState.Instance.GetIntState(itemId, out itemsRemaining) == false)
		{
			itemsRemaining = Capacity;
		}
	}
	
	void Save()
	{
		WorldState.Instance.SaveFloatState(timeId, timeRemainingUntilRefill);
		WorldState.Instance.SaveIntState(itemId, itemsRemaining);
	}
}
