/*
 * Holds inspector references to an inventory cell's icon and quantity text.
 */
using UnityEngine;

public class InventoryCellInterface : MonoBehaviour
{
  public GameObject Icon;
  public tk2dTextMesh Quantity;
}
