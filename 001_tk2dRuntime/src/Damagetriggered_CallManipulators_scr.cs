/*
 * When the attached damageable entity reports damage, this enables a set of manipulator nodes
 * after ActivationDelay seconds. OneOff limits this to the first hit.
 */
using UnityEngine;
using System.Collections;

public class Damagetriggered_CallManipulators_scr : MonoBehaviour {

public float ActivationDelay = 1.0f;
public bool OneOff = true;
bool beenCalled;
DamageableEntity dmg;
public ObjectManipulatorNode[] nodes;

void Awake(){dmg = GetComponent<DamageableEntity>();}

void OnEnable(){
		
		dmg.ReceivedDamage += DamageDetected;
	
}

void DamageDetected(bool recoil,bool explosive,DamageType type,WeaponType weapon, bool isDebuff )
{
	// beenCalled matters only when OneOff is true; otherwise every hit starts another delayed
	// coroutine.
	if(OneOff == false || beenCalled == false)
		{
			beenCalled = true;
			StartCoroutine(EnableNodes(true,ActivationDelay));
		}
	
}
	void OnDisable(){
          dmg.ReceivedDamage -= DamageDetected;
		}

public IEnumerator EnableNodes(bool enabling,float delayTime){
	
	yield return new WaitForSeconds(delayTime);
	
	foreach (ObjectManipulatorNode node in nodes)
		{
			// Empty array slots are skipped.
			if(node == null){continue;}
			
			if(enabling == true)
			{node.EnableNode();}
			
			else
			{node.DisableNode();}
		}
	
}
					
}
