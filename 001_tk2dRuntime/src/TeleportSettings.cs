/*
 * Groups serializable tuning values with defaults (distances, cooldown, damage, stun, a marker and
 * its input) so they can be edited as one block.
 */
using System;
using UnityEngine;



[Serializable]
public class TeleportSettings{
	public float DashDistance = 2.5f;
	public float MaxDistance = 6f;
	/// <summary>
	/// Has no initializer, so it starts at 0; StunPlayer likewise starts false.
	/// </summary>
	public float MinDistance;
	public float Cooldown = 2f;
	public bool DamageEnemies = true;
	public float Damage = 200f;
	public bool StunPlayer;
	public TeleportMarker Marker;
	public float TapThreshold = .2f;
	public float MarkerSpeed = .5f;
	public bool UseMouseForMarkerPositioning = true;
}
