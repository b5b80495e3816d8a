/*
 * Sets the indicator material's fill to the panel's charge fraction. While the charge is near
 * zero, it pulses glow and colour between MinColor and MaxColor; otherwise it restores the glow
 * strength read at Start.
 */
using UnityEngine;

public class SolarPanelIndicator : MonoBehaviour
{
	public SolarPanel SolarPanel;
	public Color MinColor;
	public Color MaxColor;

	private Renderer cachedRenderer;

	private float initialGlowStrength;

	private void Start()
	{
		cachedRenderer = GetComponent<MeshRenderer>();
		initialGlowStrength = cachedRenderer.material.GetFloat("_glowStrength");
	}

	private void Update()
	{
		cachedRenderer.material.SetFloat("_percentageFilled", SolarPanel.Charge / SolarPanel.MaxCharge);
		if (SolarPanel.Charge < 0.01f)
		{
			// The value ping-pongs over one second: at Time.time 1.5 the glow is 0.5, halfway
			// between the two colours.
			float glow = Mathf.PingPong(Time.time, 1f);
			Color color = MinColor + (glow * (MaxColor - MinColor));
			cachedRenderer.material.SetFloat("_glowStrength", glow);
			cachedRenderer.material.SetColor("_color", new Color(color.r, color.g, color.b, 1f));
		}
		else
		{
			cachedRenderer.material.SetFloat("_glowStrength", initialGlowStrength);
		}
	}
}
