/*
 * Drives a destructible wall's shader from its DamageableEntity. Non-fire hits raise the wall
 * parts' _Cutoff, which recovers over time, and lost health raises _Threshold on all parts until
 * the wall destroys itself. Health changes reach the shader gradually through LastBurn, which is
 * eased toward its target each frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireWall : MonoBehaviour
{
	const float BurnMaximum = 0.5f;
    const string CutoffProperty = "_Cutoff";
    const string ThresholdProperty = "_Threshold";

    public float DamageRecessionAmount = 0.005f;
	public float DamageRepairPerSecond = 0.038f;
	public float RecessionMinimum = 0.01f;
	public Renderer[] WallParts;
	public Renderer[] CoreParts;
	
	float LastBurn;
	List<Renderer> AllParts = new List<Renderer>();
	DamageableEntity DmgEntity;
	
	void Awake()
	{
		AllParts.AddRange(WallParts);
		AllParts.AddRange(CoreParts);

	    DmgEntity = GetComponent<DamageableEntity>();
        DmgEntity.ReceivedDamage += this.OnReceivedDamage;

        // Reading .material gives each renderer its own material copy; OnDestroy destroys the wall
        // copies.
        System.Array.ForEach(WallParts, x => x.material.SetFloat(CutoffProperty, RecessionMinimum));
        // The starting burn comes from the first core part, so CoreParts must be non-empty.
        LastBurn = CoreParts[0].material.GetFloat(ThresholdProperty);
	}
	
	void OnDestroy(){
		DmgEntity.ReceivedDamage -= this.OnReceivedDamage;
        System.Array.ForEach(WallParts, x => Destroy(x.material));
	}
	
	void OnReceivedDamage(bool CausesRecoil, bool explosive, DamageType type, WeaponType weapon, bool isDebuff){
	    // Fire damage leaves the cutoff alone; every other type pushes it up by
	    // DamageRecessionAmount per hit.
	    if (type != DamageType.Fire)
	    {
	        System.Array.ForEach(WallParts, x => x.material.SetFloat(CutoffProperty, x.material.GetFloat(CutoffProperty) + DamageRecessionAmount));
	    }
	}

    void Update()
    {
        var HealthPercent = DmgEntity.Health / DmgEntity.MaxHealth;
        System.Array.ForEach(WallParts, x =>
                                        	{
                                        		var macur = x.material.GetFloat(CutoffProperty);
        										if(macur > 0){
                                        			// Recovers at DamageRepairPerSecond but never drops
                                        			// below RecessionMinimum.
                                        			macur = Mathf.Max(macur - Time.deltaTime * DamageRepairPerSecond, RecessionMinimum);
                	                        		x.material.SetFloat(CutoffProperty, macur);
        										}
        									});

        // Ranges from 0 at full health up to 0.5 (BurnMaximum) at zero: health 50 of 100 gives
        // 0.25.
        var targetBurn = (1-HealthPercent)/2;
        if(targetBurn == LastBurn) return;

        var difference = targetBurn - LastBurn;

        float diffModifier = 1f;
        // Gaps over half of BurnMaximum move faster: LastBurn 0 and target 0.5 give modifier 2, so
        // the first step is 0.5 * dt * 2 * 2.
        if(difference/BurnMaximum > 0.5) diffModifier = 1 + (difference/BurnMaximum); 

        var newBurn = LastBurn + (difference) * Time.deltaTime * 2f * diffModifier;

        AllParts.ForEach(x =>
                         {
                             x.material.SetFloat(ThresholdProperty, newBurn);
                         });

        LastBurn = newBurn;

        // Destroys the wall only when burn is within 0.01 of the maximum and health is below 1.
        if ( newBurn + 0.01 >= BurnMaximum && DmgEntity.Health < 1 )
        {
            Destroy(gameObject);
        }
    }
}
