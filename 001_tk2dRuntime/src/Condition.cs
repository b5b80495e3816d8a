/*
 * Base check: Execute returns false and Initialize does nothing unless overridden.
 */
using UnityEngine;

class Condition
{ 
    internal virtual bool Execute(Agent agent)
    {
        return false;
    }

    internal virtual void Initialize(Agent agent)
    {

    }
}
