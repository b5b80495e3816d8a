/*
 * Keeps this object at a fixed x/y offset from an icon found by tag, and optionally by name, while
 * keeping its own z.
 */
using UnityEngine;

public class PlaceToolTipOnIcon_scr : MonoBehaviour 
{
  public string IconTag;
  public string IconName;
  public Vector2 Offset;
  Transform tranny, icon;

  void Awake()
  {
    tranny = transform;
  }

  void Start()
  {

  }

  void Update()
  {
    // Searches every frame until an icon is found. With an empty IconName the first tagged object
    // is used; otherwise the last tagged object with that name is used.
    if(icon == null)
    {
      if(!GameObject.FindGameObjectWithTag(IconTag)) return;
      if(IconName == string.Empty) { icon = GameObject.FindGameObjectWithTag(IconTag).transform; return;}

      GameObject[] icons = GameObject.FindGameObjectsWithTag(IconTag);
      foreach(GameObject localIcon in icons)
      {
        if(localIcon.name == IconName) { icon = localIcon.transform;}
      }
    }
    if(icon != null) tranny.position = new Vector3(icon.position.x + Offset.x, icon.position.y + Offset.y, tranny.position.z);
  }
}
