using UnityEngine;

/// <summary>
/// An objective marker on the ship map whose sprites blink in the objective's colour.
/// </summary>
public class Minimap_Objective_Blink : MonoBehaviour
{
	/// <summary>
	/// Blinks per second, counted in real time because the map is read while the game is paused.
	/// </summary>
	public float BlinkSpeed = 1f;

	private Color colour = Color.white;

	public void ColourSprites(Color c)
	{
		colour = c;
	}

	void Update()
	{
		float alpha = Mathf.PingPong(Time.realtimeSinceStartup * BlinkSpeed * 2f, 1f);
		foreach (tk2dSprite sprite in GetComponentsInChildren<tk2dSprite>())
		{
			sprite.color = new Color(colour.r, colour.g, colour.b, colour.a * alpha);
		}
	}
}
