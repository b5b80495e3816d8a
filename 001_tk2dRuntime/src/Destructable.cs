using UnityEngine;

/// <summary>
/// Hides this object on load if the world state records it as destroyed, and records its death.
/// </summary>
public class Destructable : MonoBehaviour
{

    private DamageableEntity entity;
    private Identifier id;

    void Awake()
    {
        entity = GetComponent<DamageableEntity>();
        id = GetComponent<Identifier>();
    }

    void OnEnable()
    {
        // Subscribed in OnEnable and unsubscribed in OnDisable, so an object that is disabled and
        // re-enabled still reports deaths.
        entity.Died += Died;
    }

    void Start()
    {
        bool destroyed;
        if (WorldState.Instance.GetBoolState(id.Id, out destroyed) && destroyed)
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        entity.Died -= Died;
    }

    void Died(StatusEffect effects, bool explosive, DamageType type)
    {
        Debug.Log("Died");
        WorldState.Instance.SaveBoolState(id.Id, true);
    }
}
