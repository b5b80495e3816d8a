/*
 * Unity ScriptableObject asset that stores a single XML text string.
 */
using UnityEngine;

public class BehaviourTreeAsset : ScriptableObject 
{
	public string Xml;
}
