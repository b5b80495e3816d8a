/*
 * Serializable inspector bundle of particle systems for bleeding, burning, dissolving, freezing
 * and irradiated effects.
 */
using System;
using UnityEngine;

[Serializable]
public class ParticleObjects
{
    public ParticleSystem ParticleBleeding;
    public ParticleSystem ParticleBurning;
    public ParticleSystem ParticleDissolving;
    public ParticleSystem ParticleFreezing;
    public ParticleSystem ParticleIrradiated;
}
