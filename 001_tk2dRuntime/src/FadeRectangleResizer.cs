using UnityEngine;

// Class responsible for the resizing/aspect correcting of the fade rectangle
public class FadeRectangleResizer : MonoBehaviour {
	
	/// <summary>
	/// Sizes the rectangle once at startup, then again whenever the resolution event fires.
	/// </summary>
	void Awake() {
		OnScreenResolutionChanged();
		events_manager.ScreenResolutionChange += OnScreenResolutionChanged;
	}
	
	/// <summary>
	/// Unsubscribing keeps the static event from calling into a destroyed component.
	/// </summary>
	void OnDestroy() {
		events_manager.ScreenResolutionChange -= OnScreenResolutionChanged;
	}

	// Event Listener for changes in the Screen Resolution (this is triggered only for especial cases, such as runtime)
	void OnScreenResolutionChanged() {
		// Handle resizing of the fade rectangle
		transform.localScale = new Vector3(Screen.width, Screen.height, 1.0f);
	}
}
