/*
 * Turns the blur effect on or off and sets the pause state according to which UI is open, checking
 * again on UI, menu and pause events. An open menu blurs and pauses fully. An open panel pauses
 * for UI and blurs unless BlurOnlyOnMenu is set. With neither open, the game is unpaused.
 */
using UnityEngine;

public class BlurControl_scr : MonoBehaviour {
	
	public int Iterations = 3;
	public float BlurSpread = 0.25f;
	
	private BlurEffect blur;
	public bool BlurOnlyOnMenu;
	
	void Awake ()
	{
		blur = GetComponent<BlurEffect>();
		// Starts without blur until the first UI event arrives.
		SwitchBlur (false);
	}
	void OnDestroy()
	{
	}

	void OnEnable()
	{
		events_manager.UIChangedEvent += this.CheckUI;
        events_manager.IngameMenuShown += this.CheckUI;
        events_manager.IngameMenuHidden += this.CheckUI;
		events_manager.PlayerPressedPause += OnPlayerPressedPause;
	}

	void OnDisable()
	{
		events_manager.UIChangedEvent -= this.CheckUI;
        events_manager.IngameMenuShown -= this.CheckUI;
        events_manager.IngameMenuHidden -= this.CheckUI;
		events_manager.PlayerPressedPause -= OnPlayerPressedPause;
	}

	public void CheckUI()
	{
		if (MenuController.IsMenuOpen())
		{
			this.SwitchBlur(true);
			Game.SetPauseState(Game.State.PausedFully);
		}
		else if (UIManager.IsAnyPanelOpen())
		{
			this.SwitchBlur(!BlurOnlyOnMenu);
			Game.SetPauseState(Game.State.PausedForUI);
		}
		else
		{
			this.SwitchBlur(false);
			Game.SetPauseState(Game.State.Unpaused);
		}
	}

	// handle steam overlay
	void OnApplicationFocus (bool focusStatus) 
	{
		// Losing focus while unpaused, and more than 5 seconds after the level loaded, is treated
		// as an escape press.
		if (focusStatus == false && Game.GetPauseState() == Game.State.Unpaused && Time.timeSinceLevelLoad > 5f)
        {
            events_manager.FirePlayerPressedEscape();
		}
	}

	void OnSteamOverlayOpened()
	{
		OnApplicationFocus(false);
	}

	public void OnPlayerPressedPause()
	{
		// Blur being on means a menu or panel is open; the pause key is then ignored and CheckUI
		// controls the pause state.
		if(blur.enabled)
			return;
		
		if(Game.GetPauseState() == Game.State.Unpaused)
			Game.SetPauseState(Game.State.PausedFully);
		else
			Game.SetPauseState(Game.State.Unpaused);
	}
	
	private void SwitchBlur(bool wantsBlur)
	{
		blur.enabled = wantsBlur;
		if (blur.enabled) SetBlur(Iterations, BlurSpread);
	}
	
	private void SetBlur(int ite, float spread)
	{
		blur.iterations = ite;
		blur.blurSpread = spread;
		blur.enabled = true;
	}
}
