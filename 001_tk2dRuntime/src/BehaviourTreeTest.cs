/*
 * Component with a single public Filename string, editable per GameObject.
 */
using UnityEngine;

public class BehaviourTreeTest : MonoBehaviour 
{
	public string Filename;

}
