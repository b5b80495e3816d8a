/*
 * Serializable set of materials: a standard look, four status looks, a melting look and two death
 * looks. It also holds a flag, false by default, for applying them.
 */
using System;
using UnityEngine;

[Serializable]
public class EffectMaterials
{
    public Material Standard;
    public Material Burning;
    public Material Slowed;
    public Material Freezing;
    public Material Electrified;
    public Material Melting;
    public Material MeltingDeath;
    public Material BurningDeath;
    public bool ApplyMaterialEffects = false;
}
