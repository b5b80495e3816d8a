/*
 * Shows a log's title, subtitle and body in three text meshes, moving the panel between a hidden
 * and an active local position. SetContent stores the log and shows it; while visible, the text is
 * redrawn whenever localization data reloads.
 */
using UnityEngine;

public class InventoryLogReader : MonoBehaviour
{
	public	tk2dTextMesh	Title;
	public	tk2dTextMesh	SubTitle;
	public	tk2dTextMesh	Body;
	
	public	Vector3	HidePosition = new Vector3(40.0f, 227.0f, 20.0f);
	public	Vector3	ActivePosition = new Vector3(455.0f, 227.0f, 20.0f);
	
	private bool	visible		= false;
	private log		theLog;
	
	void Start()
	{		
		if(visible == false)
		{
			transform.localPosition = HidePosition;
		}
	}
	
	/// <summary>
	/// Every enable starts hidden, so the previous log is not shown again until SetContent is
	/// called.
	/// </summary>
	void OnEnable()
	{
		// set the log reader to hidden
		transform.localPosition = HidePosition;
		visible = false;

		events_manager.LocalizationDataReloaded += OnLocalizationDataReloaded;
	}

	void OnDisable()
	{
		events_manager.LocalizationDataReloaded -= OnLocalizationDataReloaded;
	}

	void OnLocalizationDataReloaded()
	{
		if(visible == true)
		{
			UpdateLogDisplay();
		}
	}

	public void SetContent(log logContent)
	{
		theLog = logContent;
		
		UpdateLogDisplay();
	}
	
	/// <summary>
	/// theLog must be set before this runs. Each maxChars is set to its text's length so the whole
	/// string is committed.
	/// </summary>
	private void UpdateLogDisplay()
	{
		// show the log reader
		if(!visible)
		{
			transform.localPosition = ActivePosition;
			visible = true;
		}
		
		Title.text = theLog.Title;
		Title.maxChars = theLog.Title.Length;
		Title.Commit();
		
		SubTitle.text = theLog.Subtitle;
		SubTitle.maxChars = theLog.Subtitle.Length;
		SubTitle.Commit();
	
		Body.text = theLog.Message;
		Body.maxChars = theLog.Message.Length;
		Body.Commit();
	}
}
