/*
 * Makes the big cousin explode when the player lingers near it. A tolerance timer grows while the
 * player is within PlayerProximityDistance, shrinks otherwise, and stays between zero and
 * MaximumProximityTolerance. Values in between tint the material toward AnnoyedMaterial and blend
 * in a replacement animation. Reaching the maximum spawns the explosion and deals lethal damage.
 * Death from any cause stops the timer.
 */
using System;
using UnityEngine;

public class BigCousinProximityExplosion : MonoBehaviour
{
	private Transform tranny;

	public DamageableEntity ent;

	public deathBehaviourEntity dea;

	public float PlayerProximityDistance;

	public float MaximumProximityTolerance;

	public Material AnnoyedMaterial;

	public GameObject ExplosionObject;

	public Renderer TheRenderer;

	public Animation TheAnimation;

	public bool CousinIsAlive = true;

	public AnimationClip AnimationToReplace;

	public AnimationClip ReplacementAnimation;

	private float tolerance;

	private void Start()
	{
		tolerance = 0f;
		tranny = base.transform;
		SetupAnimation();
	}

	private void OnEnable()
	{
		ent.Died += ent_Died;
	}

	private void ent_Died(StatusEffect effects, bool explosive, DamageType type)
	{
		CousinIsAlive = false;
	}

	private void SetupAnimation()
	{
		// The replacement clip shares the replaced clip's layer so the two can be blended by
		// weight. It starts at weight 0 and stays invisible until bubbling begins.
		TheAnimation[ReplacementAnimation.name].layer = TheAnimation[AnimationToReplace.name].layer;
		TheAnimation[ReplacementAnimation.name].wrapMode = WrapMode.Loop;
		TheAnimation[ReplacementAnimation.name].weight = 0f;
	}

	private void OnDisable()
	{
		ent.Died -= ent_Died;
	}

	private void Update()
	{
		if (!CousinIsAlive)
		{
			return;
		}
		if (Vector3.Distance(tranny.position, PlayerMovement.PlayerPosition) < PlayerProximityDistance)
		{
			tolerance += Time.deltaTime;
			tolerance = Mathf.Clamp(tolerance, 0f, MaximumProximityTolerance);
			CheckTolerance();
		}
		else
		{
			tolerance -= Time.deltaTime;
			tolerance = Mathf.Clamp(tolerance, 0f, MaximumProximityTolerance);
			CheckTolerance();
		}
	}

	private void CheckTolerance()
	{
		// The exact comparison works because Mathf.Clamp returns the maximum itself once the timer
		// overshoots.
		if (tolerance == MaximumProximityTolerance)
		{
			MakeCousinBoom();
		}
		else if (tolerance > 0f)
		{
			// Glow and bubbling are skipped while any debuff is active, but the timer keeps
			// counting.
			if (!ent.HasNoDebuffs())
			{
				return;
			}
			// For example, a maximum of 4 and a tolerance of 1 give l = 0.25. The material moves a
			// quarter of the way to annoyed, the replaced clip's weight becomes 0.75, and the
			// replacement's weight becomes 0.0625.
			float l = tolerance / MaximumProximityTolerance;
			MakeCousinGlow(l);
			MakeCousinBubble(l);
		}
	}

	private void MakeCousinGlow(float l)
	{
		TheRenderer.material.Lerp(ent.EffectMaterials.Standard, AnnoyedMaterial, l);
	}

	private void MakeCousinBubble(float l)
	{
		if (TheAnimation.IsPlaying(AnimationToReplace.name))
		{
			TheAnimation[AnimationToReplace.name].weight = 1f - l;
			TheAnimation[ReplacementAnimation.name].weight = l / 4f;
			TheAnimation[ReplacementAnimation.name].enabled = true;
		}
	}

	private void MakeCousinBoom()
	{
		TheAnimation.Stop(ReplacementAnimation.name);
		dea.GibChance = 1295;
		UnityEngine.Object.Instantiate(ExplosionObject, tranny.position, Quaternion.identity);
		// This deals one more than MaxHealth. Clearing CousinIsAlive afterwards keeps Update from
		// triggering the explosion again.
		ent.TakeDamage(ent.MaxHealth + 1f, true, DamageType.Normal, false);
		CousinIsAlive = false;
	}
}
