/*
 * Spawns a tutorial hologram under the UI camera and keeps it over this object's screen position.
 * Whether the hologram is visible is saved in the world state, so that Start can restore it.
 */
using UnityEngine;

public class Hologram : MonoBehaviour
{
  public GameObject HologramPrefab;
  public string HologramText;
  public SupportedTutorialKeys DisplayKey = SupportedTutorialKeys.none;
  public Vector3 Offset = Vector3.zero;

  GameObject HologramInstance;

  public void Show()
  {
    if(HologramPrefab)
    {
      HologramInstance = Instantiate(HologramPrefab) as GameObject;
      if (HologramInstance != null)
      {
        HologramInstance.SetActive(true);
        TutorialHologram tHologram = HologramInstance.GetComponent<TutorialHologram>();
        // The text is only set when a display key is chosen.
        if (tHologram != null && DisplayKey != SupportedTutorialKeys.none)
        {
          tHologram.SetText(HologramText, DisplayKey);
        }
        var UICamera = GameObject.FindGameObjectWithTag("UICamera").transform;
        // Parenting to the UI camera lets Update position the hologram in that camera's local
        // space.
        HologramInstance.transform.parent = UICamera;
      }
    }
    Save();  
  }

  public void Hide()
  {
    if(HologramInstance != null)
    {
      HologramInstance.SetActive(false);
    }
    Save();
  }

  void Start()
  {
    Load();
  }
  

  void Update()
  {
    if(HologramInstance != null)
      {
      // WorldToScreenPoint gives pixel x/y with z as the distance from the main camera; that point
      // is used directly as the local position.
      var vec = Camera.main.WorldToScreenPoint(transform.position + Offset);
      vec = new Vector3(vec.x, vec.y, vec.z);
      HologramInstance.transform.localPosition = vec;
    }
  }

  private void Load()
  {
    bool show;
    // When no value is saved nothing happens; a saved false calls Hide, which saves false again.
    if (WorldState.Instance.GetBoolState(utils.Id(gameObject, "Hologram", "active"), out show))
    {
      if (show)
        Show();
      else
        Hide();
    }
  }

  private void Save()
  {
    bool show;
    // A missing instance counts as hidden.
    if (HologramInstance != null)
      show = HologramInstance.activeSelf;
    else
      show = false;

    WorldState.Instance.SaveBoolState(utils.Id(gameObject,"Hologram", "active"), show);
  }
}
