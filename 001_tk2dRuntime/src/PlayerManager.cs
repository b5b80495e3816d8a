/*
 * Keeps a table of player slots, each caching a player GameObject and the components looked up on
 * it once, so other code can fetch them without repeated GetComponent calls. SetPlayerObject must
 * run for a slot before the getters return anything but null; until then, or after it is given
 * null, every getter for that slot returns null. Slots are plain array indices, so only 0 up to
 * MAX_PLAYERS - 1 is valid, and any other index throws IndexOutOfRangeException.
 */
using UnityEngine;

public static class PlayerManager
{
    const int MAX_PLAYERS = 1;

    class PlayerComponents
    {
        /// <summary>
        /// Takes a snapshot at construction and never refreshes it, so components added or removed
        /// later are not seen. A null GameObject gives an instance whose every property is null.
        /// </summary>
        public PlayerComponents(GameObject playerGO)
        {
            if (playerGO == null)
            {
                gameObject        = null;
                player            = null;
                playerAnimation   = null;
                playerMovement    = null;
                transform         = null;
                inventory         = null;
                shoulderTransform = null;
            }
            else
            {
                gameObject        = playerGO;
                player            = playerGO.GetComponent<Player>();
                playerAnimation   = playerGO.GetComponent<PlayerAnimation>();
                playerMovement    = playerGO.GetComponent<PlayerMovement>();
                transform         = playerGO.transform;
                inventory         = playerGO.GetComponent<Inventory>();
                // The shoulder pivot is found by tag among active objects in the whole scene, not
                // under playerGO.
                shoulderTransform = GameObject.FindGameObjectWithTag("shoulderPivot").transform;
            }
        }

        public GameObject gameObject { get; private set; }
        public Player player { get; private set; }
        public PlayerAnimation playerAnimation { get; private set; }
        public PlayerMovement playerMovement { get; private set; }
        public Transform transform { get; private set; }
        public Inventory inventory { get; private set; }
        public Transform shoulderTransform { get; private set; }
    }

    /// <summary>
    /// Entries start null and are filled only by SetPlayerObject.
    /// </summary>
    static PlayerComponents[] PlayerObjects = new PlayerComponents[MAX_PLAYERS];

    public static GameObject GetPlayerObject(int player = 0)
    {
        return PlayerObjects[player] == null ? null : PlayerObjects[player].gameObject;
    }

    public static Player GetPlayerComponent(int player = 0)
    {
        return PlayerObjects[player] == null ? null : PlayerObjects[player].player;
    }

    public static PlayerAnimation GetPlayerAnimation(int player = 0)
    {
        return PlayerObjects[player] == null ? null : PlayerObjects[player].playerAnimation;
    }

    public static PlayerMovement GetPlayerMovement(int player = 0)
    {
        return PlayerObjects[player] == null ? null : PlayerObjects[player].playerMovement;
    }

    public static Transform GetPlayerTransform(int player = 0)
    {
        return PlayerObjects[player] == null ? null : PlayerObjects[player].transform;
    }

    public static Inventory GetPlayerInventory(int player = 0)
    {
        return PlayerObjects[player] == null ? null : PlayerObjects[player].inventory;
    }

    public static Transform GetPlayerShoulder(int player = 0)
    {
        return PlayerObjects[player] == null ? null : PlayerObjects[player].shoulderTransform;
    }

    public static void SetPlayerObject(GameObject playerGO, int player = 0)
    {
        // Replaces any earlier snapshot for the slot; passing null leaves a non-null entry whose
        // values are all null.
        PlayerObjects[player] = new PlayerComponents(playerGO);
    }
}
