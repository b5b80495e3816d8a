/*
 * Turns a receiver call into a timed action. The first call starts a counter, which Update raises
 * by Rate per second while the player keeps the required input. Only when the counter reaches
 * MaxValue is the object marked hacked, saved, and passed to the normal receiver behaviour.
 * Started, updated and finished events report progress through events_manager, and once hacked,
 * later calls go straight to the base receiver.
 */
using UnityEngine;

public class DMObjectDelayedReceiver : DMObjectReceiver {
    public HackingFunction HackType = HackingFunction.hack;
    public string ProcessingMessage = string.Empty;
    public string NotProcessingMessage = string.Empty;
    public KeepHackingMethod KeepHacking;

    public float MaxValue = 100;
    public float Rate = 1.0f;
    public Color BarColor = Color.blue;

    /// <summary>
    /// isCounting is true while a hold is in progress; hacked is persisted and nothing here resets
    /// it.
    /// </summary>
    private bool isCounting = false;
    private float currentValue = 0f;
    private bool hacked = false;


    private Vector3 prevMousePos;
    
    private void Load()
    {
         bool hackState;
        if (WorldState.Instance.GetBoolState(utils.Id(gameObject, "DMObjectDelayedReceiver", "hacked"), out hackState)) {
            hacked = hackState;
        }
    }
    private void Save()
    {
         WorldState.Instance.SaveBoolState(utils.Id(gameObject, "DMObjectDelayedReceiver", "hacked"), hacked);
    }

    public override void beenCalled(bool beenHit, bool collisionTriggered)
    {
        if (!hacked)
        {
            isCounting = true;
            if (HackType == HackingFunction.hack)
            {
                // Hack mode restarts from zero on each attempt, while other types keep the
                // progress of an interrupted attempt.
                currentValue = 0;
            }
            events_manager.FireDelayedObjectActionStarted(this.gameObject, ProcessingMessage, currentValue, MaxValue);
        }
        else
        {
            base.beenCalled(beenHit, collisionTriggered);
        }
    }
    public void Start()
    {
        // Calls the base Start so the receiver still loads its state and schedules MakeReady.
        base.Start();
        if (!GetComponent<HackingToolTipRelay_scr>())
        {
            this.gameObject.AddComponent<HackingToolTipRelay_scr>();
        }
        Load();
        // Progress is not persisted; only the hacked flag is.
        currentValue = 0;

        // Replaces the inspector ProcessingMessage for the hack and repair types.
        AssignStrings();
    }
    private void AssignStrings()
    {
        if (HackType == HackingFunction.hack)
        {
            ProcessingMessage = "#generic_delayed_hacking";
        }
        if (HackType == HackingFunction.repair)
        {
            ProcessingMessage = "#generic_delayed_repairing";
            NotProcessingMessage = "#generic_hold_repairing";
        }
    }
    public void Update()
    {
        if (isCounting) {
            bool interruptHack = false;
            PlayerMovement plyrMov = PlayerManager.GetPlayerMovement(0);
            // A moving player, in any state other than idle or crouching, interrupts under both
            // keep methods.
            bool mouseExitEnabled = ((plyrMov != null) &&  plyrMov.currentState != PlayerEnums.PlayerState.idle && plyrMov.currentState != PlayerEnums.PlayerState.crouching);               
            if (KeepHacking == KeepHackingMethod.RequireLook)
            {
                interruptHack = (!cInput.GetButton("Fire2") || mouseExitEnabled);
            }
            if (KeepHacking == KeepHackingMethod.NoMouseMotion)
            {
                // Compares against last frame's position, which is stored at the end of Update;
                // movement over 0.1 units interrupts.
                interruptHack = ((Vector3.Distance(Mouse.GetMousePosition(),prevMousePos) > 0.1f) || mouseExitEnabled);
            }
            if (interruptHack)
            {
                events_manager.FireDelayedObjectActionFinished(this.gameObject, ProcessingMessage, currentValue, MaxValue);
                this.isCounting = false;
                return;
            }
            else
            {
                // Example: MaxValue 100 with Rate 20 completes in 5 seconds of game time, while
                // Rate 1 needs 100 seconds.
                currentValue += Rate * Time.deltaTime;
                events_manager.FireDelayedObjectActionUpdated(gameObject, ProcessingMessage, currentValue, MaxValue);
                if (currentValue >= MaxValue)
                {
                    this.isCounting = false;
                    hacked = true;
                    Save();
                    events_manager.FireDelayedObjectActionFinished(this.gameObject, ProcessingMessage, currentValue, MaxValue);
                    // Runs the base receiver logic, including its one-off and active checks, for
                    // the completed action.
                    base.beenCalled(false, false);
                }
            }
        }
        // Updated every frame whether counting or not, so the first counted frame has a fresh
        // reference.
        prevMousePos = Mouse.GetMousePosition();
    }
    public float ReturnCurrentValue()
    {
        return currentValue;
    }
    public bool ReturnIsHacking()
    {
        return isCounting;
    }
    public bool ReturnHacked()
    {
        return hacked;
    }
}
