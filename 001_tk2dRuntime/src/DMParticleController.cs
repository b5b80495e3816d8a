using UnityEngine;
/// <summary>
/// DMParticleController is used as a component of dynamically-spawned prefabs, and will destroy them after they're emitted to keep
/// the hierarchy clean
/// </summary>
public class DMParticleController : MonoBehaviour
{
    public float deathTimer = 1f;
    public bool RotateToNormal = true;

    private ParticleSystem[] theParticles;

	void Start()
    {
        //just destroy it after the timer runs out.
        Destroy(gameObject, deathTimer);
    }
	
    public void grabParticles()
    {
        theParticles = transform.GetComponentsInChildren<ParticleSystem>();
    }

    public void playParticles(Vector3 thisRotation)
    {
        if (RotateToNormal)
        {
            // LookRotation needs a non-zero direction to give a usable rotation.
            transform.rotation = Quaternion.LookRotation(thisRotation);
        }
        grabParticles();

        foreach (ParticleSystem thisParticle in theParticles)
        {
            thisParticle.Play();
        }
    }
    
}
