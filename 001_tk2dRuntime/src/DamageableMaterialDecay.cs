/*
 * Swaps a renderer's diffuse texture through a series of damage textures as the entity's health
 * falls past thresholds spread evenly below MaxHealth, and plays particle effects on each swap.
 * The thresholds are built only when the entity raises FinishedSetup, and damage stops being
 * tracked once the entity dies.
 */
using UnityEngine;

public class DamageableMaterialDecay : MonoBehaviour
{
	private DamageableEntity ent;
	
	public Renderer rend;
	
	public Texture2D[] damageMaterials;
	private float step;
	private int steps;
	
	/// <summary>
	/// Health thresholds in falling order; crossing entry i swaps in damageMaterials[i].
	/// </summary>
	private float[] damageSwitches;
	
	public ParticleSystem transitionEffect;
	public ParticleSystem finalStageEffect;
	
	private int finalswitch;
	private int currentswitch;
	
	private void Awake()
	{
		ent = GetComponent<DamageableEntity>();
	}
	
	private void OnEnable()
	{
		ent.ReceivedDamage += new DamageableEntity.DamageArgs(ent_ReceivedDamage);
		ent.FinishedSetup += new DamageableEntity.EmptyArgs(ent_finishedSetup);
		ent.Died += new DamageableEntity.DiedDelegate(ent_Died);
	}
	
	private void ent_Died(StatusEffect effects, bool explosive, DamageType type)
	{
		ent.ReceivedDamage -= new DamageableEntity.DamageArgs(ent_ReceivedDamage);
	}
	
	private void OnDisable()
	{
		ent.ReceivedDamage -= new DamageableEntity.DamageArgs(ent_ReceivedDamage);
		ent.FinishedSetup -= new DamageableEntity.EmptyArgs(ent_finishedSetup);
		ent.Died -= new DamageableEntity.DiedDelegate(ent_Died);
	}
	
	private void ent_ReceivedDamage(bool recoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff)
	{
		if (ent.Health < 0)
		{
			return;
		}
		
		// At most one swap happens per damage event, so a hit that crosses two thresholds advances
		// one texture now and the next one on the following hit. Before setup, finalswitch is 0,
		// so this check never reads damageSwitches while it is still null.
		if (currentswitch < finalswitch && ent.Health < damageSwitches[currentswitch])
		{
			processSwitch();
		}
	}

	private void ent_finishedSetup()
	{
		grabBasics();
	}
	
	private void processSwitch()
	{
		if (currentswitch < finalswitch)
		{
			if (transitionEffect != null)
			{
				transitionEffect.Play();
			}
			
			// The final-stage effect plays only on the last swap.
			if (currentswitch == finalswitch - 1 && finalStageEffect != null)
			{
				finalStageEffect.Play();
			}
			
			emissionKill();
			currentswitch++;
		}
	}

	private void emissionKill()
	{
		// Reads currentswitch before processSwitch increments it, then turns emission fully off.
		rend.material.SetTexture("_diffuseTexture", damageMaterials[currentswitch]);
		if (rend.material.GetFloat("_emissionMaskStrength") > 0)
		{
			rend.material.SetFloat("_emissionMaskStrength", 0);
		}	
	}
	
	private void grabBasics()
	{
		// Integer division, e.g. MaxHealth 100 with 3 textures gives step 25, steps 4, and
		// thresholds 75, 50, 25. MaxHealth must be at least damageMaterials.Length + 1, or step is
		// 0 and every threshold equals MaxHealth.
		step = ((int)ent.MaxHealth)/((damageMaterials.Length) + 1);
		steps = damageMaterials.Length + 1;
		
		int temp = steps - 1;
		finalswitch = temp;
		
		damageSwitches = new float[temp];
		
		for (int i = 0; i < temp; i++)
		{
			damageSwitches[i] = ent.MaxHealth - ((i + 1) * step);
		}
		
		currentswitch = 0;
	}
}
