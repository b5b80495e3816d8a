/*
 * Lets a game object carry a list of aspect strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity : MonoBehaviour
{
	public List<string> Aspects = new List<string>();
}
