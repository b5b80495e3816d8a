/*
 * Shows only the hint object for the current language among Dutch, English, French, German and
 * Russian, and re-checks whenever localization data reloads. For any other language, all five are
 * hidden.
 */
using UnityEngine;

public class LocalizedHint : MonoBehaviour
{
	public GameObject Dutch;

	public GameObject English;

	public GameObject French;

	public GameObject German;

	public GameObject Russian;

	private void Start()
	{
		this.DisplayHintInLanguage();
		events_manager.LocalizationDataReloaded += this.LocalizationDataReloaded;
	}

	private void OnDestroy()
	{
		events_manager.LocalizationDataReloaded -= this.LocalizationDataReloaded;
	}

	private void LocalizationDataReloaded()
	{
		this.DisplayHintInLanguage();
	}

	private void DisplayHintInLanguage()
	{
		// Setting all five each time hides the previous language's hint on a reload.
		SystemLanguage currentLanguage = localization.GetCurrentLanguage();
		this.Dutch.SetActive(currentLanguage == SystemLanguage.Dutch);
		this.English.SetActive(currentLanguage == SystemLanguage.English);
		this.French.SetActive(currentLanguage == SystemLanguage.French);
		this.German.SetActive(currentLanguage == SystemLanguage.German);
		this.Russian.SetActive(currentLanguage == SystemLanguage.Russian);
	}
}
