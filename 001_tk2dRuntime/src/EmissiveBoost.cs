/*
 * Serializable settings that group an emissive renderer, its property name and a particle system
 * with internal cached values.
 */
using System;
using UnityEngine;

[Serializable]
public class EmissiveBoost
{
	public Renderer EmissiveMaterial;
	public string EmissivePropertyName;
	internal float originalEmissiveValue;

	public ParticleSystem theParticle;
	internal float particleAlphaRatio;
}
