/*
 * Drains an oxygen store while On and keeps the player part's breathing resistance at 0 while any
 * oxygen remains, switching it to 1 once the store is empty. Disabling the component also restores
 * 1.
 */
using UnityEngine;

public class Rebreather : MonoBehaviour {

    public GameObject Player;
    public float OxygenCapacity;
    public float OxygenConsumptionPerSecond;

    public bool On;

    DamageablePart part;


	void Start ()
    {
        // Update writes to this part every frame.
        part = Player.GetComponentInChildren<DamageablePart>();
	}
	
    void OnDisable()
    {
        if (part != null)
        {
            OnDisabled();
        }
    }

    void OnDisabled()
    {
        part.Resistances.BreathingResistance = 1;
    }

	// Update is called once per frame
	void Update ()
    {
        if (OxygenCapacity > 0)
        {
            if (On)
            {
                // Drain scales with frame time, so a rate of 2 over a 0.5 s frame removes 1 unit,
                // and the clamp stops it below zero.
                OxygenCapacity -= OxygenConsumptionPerSecond * Time.deltaTime;

                if (OxygenCapacity < 0)
                {
                    OxygenCapacity = 0;
                }
            }

            part.Resistances.BreathingResistance = 0;
        }
        else
        {
            part.Resistances.BreathingResistance = 1;
        }
	}
}
