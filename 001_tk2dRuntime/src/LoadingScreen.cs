/*
 * Full-screen loading backdrop with a spinning element. Each time it is enabled it picks a 4:3 or
 * wide material and sizes itself to the screen.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
	public Transform ToSpin;

	public Material FullscreenBackground;

	public Material WidescreenBackground;

	public GameObject LoadingLabel;

	public float DegreesPerSecond = -90f;

	private void OnEnable()
	{
		utils.Video.DMAspectRatio currentAspectRatio = utils.Video.GetCurrentAspectRatio();
		if (currentAspectRatio == utils.Video.DMAspectRatio.FS43)
		{
			base.renderer.material = this.FullscreenBackground;
		}
		else
		{
			base.renderer.material = this.WidescreenBackground;
		}
		// At 1920 by 1080 the scale is (192, 0, 108) and the label sits at (-182.4, 86.4).
		base.transform.localScale = new Vector3((float)Screen.width / 10f, 0f, (float)Screen.height / 10f);
		this.LoadingLabel.SetActive(true);
		this.LoadingLabel.transform.localPosition = new Vector3((float)Screen.width * -0.095f, (float)Screen.height * 0.08f, this.LoadingLabel.transform.localPosition.z);
	}

	private void OnDisable()
	{
		this.LoadingLabel.SetActive(false);
	}

	private void Update()
	{
		// At the default of -90 this turns a quarter turn per second around z, using scaled frame
		// time.
		this.ToSpin.Rotate(0f, 0f, this.DegreesPerSecond * Time.deltaTime);
	}
}
