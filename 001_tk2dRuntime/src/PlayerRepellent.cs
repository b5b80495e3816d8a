/*
 * Keeps the player out of a zone around a collider until this object's DamageableEntity dies. The
 * zone is the collider widened by Offset on both sides and raised by Height. Each frame a player
 * inside it is either pushed toward the nearer side (Tredmill) or moved just past that side
 * (Teleport). The player is found by tag at Start, or later through
 * events_manager.onPlayerStarting; both subscriptions are removed in OnDestroy.
 */
using UnityEngine;

public class PlayerRepellent : MonoBehaviour
{

    /// <summary>
    /// Horizontal speed passed to CharacterController.SimpleMove, in units per second.
    /// </summary>
    public float Speed = 3f;

    /// <summary>
    /// Extends the zone this far above the collider's top.
    /// </summary>
    public float Height = 1.5f;

    public Collider Collider;

    /// <summary>
    /// Widens the zone on both sides and sets how far past the edge Teleport places the player.
    /// </summary>
    public float Offset;

    public RepelMethod RepelMethod;

    private GameObject player;

    private PlayerMovement playerMovement;

    private CharacterController controller;

    private DamageableEntity entity;

    /// <summary>
    /// Once set by the Died event, Update stops acting for the rest of this object's life.
    /// </summary>
    private bool died = false;

    // Start is called before the first frame update
    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("thePlayer");
        if (player != null)
        {
            controller = player.GetComponent<CharacterController>();
            playerMovement = player.GetComponent<PlayerMovement>();
        }

        entity = GetComponent<DamageableEntity>();
        if (entity != null)
            entity.Died += Died;

        // If player is not in scene then find it when loaded
        events_manager.onPlayerStarting += PlayerStarting;
    }

    private void Died(StatusEffect effects, bool explosive, DamageType type)
    {
        died = true;
    }

    private void OnDestroy()
    {
        events_manager.onPlayerStarting -= PlayerStarting;
        if (entity != null)
            entity.Died -= Died;
    }

    private void PlayerStarting(GameObject player)
    {
        // A player found at Start is kept; the event only fills in a missing one.
        if (this.player == null)
        {
            this.player = player;
            controller = player.GetComponent<CharacterController>();
            playerMovement = player.GetComponent<PlayerMovement>();
        }
    }

    // Update is called once per frame
    private void Update()
    {
        if (died)
            return;

        // The zone is min.x - Offset < x < max.x + Offset and min.y < y < max.y + Height. Example:
        // bounds x 0..4 with Offset 1 repel a player anywhere between -1 and 5.
        if (player != null)
            if (player.transform.position.x > Collider.bounds.min.x - Offset)
                if (player.transform.position.x < Collider.bounds.max.x + Offset)
                    if (player.transform.position.y > Collider.bounds.min.y)
                        if (player.transform.position.y < Collider.bounds.max.y + Height)
                        {
                            // True when the player is left of the centre; that player is pushed or
                            // moved to the left. Example: with bounds 0..4, x = 1 is left of 2, so
                            // Teleport places the player at -1.
                            var right = player.transform.position.x < Collider.bounds.center.x;
                            if (RepelMethod == RepelMethod.Tredmill)
                            {
                                // SimpleMove takes a velocity, ignores its y part and applies
                                // gravity itself.
                                controller.SimpleMove(new Vector3(Speed * (right ? -1f : 1f), 0, 0));
                            }

                            if (RepelMethod == RepelMethod.Teleport)
                            {
                                var x = right ? Collider.bounds.min.x - Offset : Collider.bounds.max.x + Offset;
                                // Move takes a displacement, so the target position minus the
                                // current position is passed.
                                controller.Move(new Vector3(x, player.transform.position.y, player.transform.position.z) - player.transform.position);
                            }
                        }
    }
}
