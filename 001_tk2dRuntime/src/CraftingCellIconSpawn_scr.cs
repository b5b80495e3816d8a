/*
 * On start, instantiates the optional icon prefab as a child placed one unit in front (local z -1)
 * at unit scale.
 */
using UnityEngine;

public class CraftingCellIconSpawn_scr : MonoBehaviour {
  public GameObject CraftableIcon;
  void Start () 
  {
    if(CraftableIcon)
    {
      var icon = Instantiate(CraftableIcon) as GameObject;
      icon.transform.parent = transform;
      icon.transform.localPosition = new Vector3(0f, 0f, -1f);
      icon.transform.localScale = Vector3.one;
    }
  }
}
