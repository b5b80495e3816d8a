/*
 * Random countdown: Start picks a duration between Min and Max, Update subtracts frame time, and
 * Finished reports when the countdown reaches zero or below.
 */
using UnityEngine;

public class Cooldown
{
    public float Min
    {
        get;
        set;
    }
    public float Max
    {
        get;
        set;
    }

    /// <summary>
    /// Starts at 0, so Finished returns true until Start is first called.
    /// </summary>
    private float cooldown;

    public Cooldown(float min, float max)
    {
        Min = min;
        Max = max;
    }

    public void Start()
    {
        cooldown = Random.Range(Min, Max);
    }

    public void Update()
    {
        if (cooldown > 0)
        {
            cooldown -= Time.deltaTime;
        }
    }

    public bool Finished()
    {
        return cooldown <= 0;
    }
}
