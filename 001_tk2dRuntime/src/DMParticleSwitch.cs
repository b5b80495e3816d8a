/*
 * Turns every child particle system on or off by fading its emission rate over switchTime, and
 * stores the on state in WorldState under an id built from BaseId. Starting records each system's
 * original rate and silences them if startOff. Load then replays any saved state through the same
 * fade. activateThis toggles the state, starts one coroutine per system and saves, but it is
 * ignored while a fade is running.
 */
using UnityEngine;
using System.Collections;

public class DMParticleSwitch : DMObjectAction {
    public float switchTime;
    public bool startOff = false;
    private bool isSwitching = false;
    private ParticleSystem[] theParticles;
    /// <summary>
    /// Rates are read before startOff zeroes them, and switching on fades back to these.
    /// </summary>
    private float[] particleEmissions;
    private bool on;

    /// <summary>
    /// on starts as the opposite of startOff, then is overwritten by any saved value; startOff also silences the emitters
    /// in grabParticles.
    /// </summary>
    public override void Starting()
    {
        base.Starting();
        grabParticles();
        on = !startOff;
        
        // Load must follow grabParticles, since the fade reads theParticles and particleEmissions.
        Load();
    }

    void Load()
    {
        bool isOn;
        if (WorldState.Instance.GetBoolState(CreateId(), out isOn))
        {
            on = isOn;
            // A saved value always starts a fade, even when it matches the start state.
            switchfires();
        }
    }
    void Save()
    {
        WorldState.Instance.SaveBoolState(CreateId(), on);
    }
    string CreateId()
    {
        return utils.CombineIds(BaseId, "DMParticleSwitch", "on");
    }

    private void grabParticles()
    {
		theParticles = GetComponentsInChildren<ParticleSystem>();

		particleEmissions = new float[theParticles.Length];

		for (int i = 0; i < theParticles.Length; i ++)
		{
			particleEmissions[i] = theParticles[i].emissionRate;
			
			if (startOff)
	        {
	            theParticles[i].emissionRate = 0;
	            theParticles[i].enableEmission = false;
	        }
		}
    }

    public override void activateThis(bool beenHit)
    {
        if (!isSwitching)
        {
            on = !on;
            switchfires();
            Save();
        }

    }

    void switchfires()
    {
        // One flag shared by all the coroutines; each sets it every frame and clears it when its
        // own fade ends.
        isSwitching = true;
        for (int i = 0; i < theParticles.Length; i++)
        {
            ParticleSystem thisParticle = theParticles[i];
            if (on)
            {
                StartCoroutine(switchFire(switchTime, thisParticle, thisParticle.emissionRate, particleEmissions[i], true));
            }
            else
            {
                StartCoroutine(switchFire(switchTime, thisParticle, thisParticle.emissionRate, 0, false));
            }
        }
    }

    IEnumerator switchFire(float fadeTime, ParticleSystem thisParticle, float startValue, float endValue, bool enabling)
    {
        float i = 0f;
        // With fadeTime 0.5, i rises by 2 × deltaTime per frame and the fade ends after about 0.5
        // s. SmoothStep clamps i, so the last frame lands exactly on endValue.
        float rate = 1f / fadeTime;
        if (enabling)
        {
            thisParticle.enableEmission = true;
        }

        while (i < 1)
        {
            i += Time.deltaTime * rate;
            thisParticle.emissionRate = Mathf.SmoothStep(startValue, endValue, i);
            isSwitching = true;
            yield return null;
        }

        // Emission is disabled only after the rate has faded to 0, and it is enabled before a fade
        // up begins.
        if (!enabling)
        {
            thisParticle.enableEmission = false;
        }

        isSwitching = false;
    }

}
