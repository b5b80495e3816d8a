/*
 * Serializable pair of an animation name and how long its stage lasts.
 */
using UnityEngine;

[System.Serializable]

public class PuppetStage
{
	public 	string 	name;
	public 	float 	duration;
	
	public PuppetStage( string anim, float howLong)
	{
		name = anim;
		duration = howLong;
	}
}
