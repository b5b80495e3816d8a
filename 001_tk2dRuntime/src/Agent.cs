/*
 * Unity component that builds a behaviour tree from itself in Start and resets and runs it every
 * frame unless Freeze is set. Actions report through StartedAction, ExecutingAction and
 * StoppedAction, which remember the last action id so listeners hear the old action stop before
 * the new one starts. Move finds a path with the scene's PathManager, steers toward the next node
 * along the edge nearest the agent, and passes the heading to RotateAndTranslate, which turns
 * before it sets any velocity.
 */
using System.Collections.Generic;
using UnityEngine;

public class Agent : MonoBehaviour {
    public delegate void ActionDelegate(string actionId);

    public event ActionDelegate ActionStarted;
    public event ActionDelegate ActionStopped;
    public bool PrintDebugInfo;
    public string BehaviourTreeFilename;
    public WaypointCollection Waypoints;
    public WaypointManager WaypointManager {
        get;
        set;
    }
    public float CloseEnoughDistance;
    public bool Freeze;
    private PathManager pathManager;
    public List<Sensor> Sensors = new List<Sensor>();
    public BehaviorTree Tree {
        get;
        private set;
    }

    private string lastAction;
    private Transform cachedTransform;
    private List<GameObject> senseList = new List<GameObject>();
    public Vector3 Target;

    private List<PathEdge> path;
    private Vector3 previousTarget;

    private void Start() {
        WaypointManager = GameObject.FindGameObjectWithTag("WaypointManager").GetComponent<WaypointManager>();

        // PathManager is optional: without one, pathManager stays null and Move returns NoPath.
        var pathManagerObject = GameObject.FindGameObjectWithTag("PathManager");
        if (pathManagerObject != null) {
            pathManager = pathManagerObject.GetComponent<PathManager>();
        }


        // Build runs before Initialize; Update skips the tree until Start has assigned it.
        Tree = new BehaviorTree();
        Tree.Build(this);
        Tree.Initialize(this);

        cachedTransform = transform;
    }

    private void Update() {
        if (Freeze) return;

        if (Tree != null) {
            Tree.Reset();
            Tree.Execute(this);
        }
    }

    /// <summary>
    /// Returns the shared senseList, cleared on every call, so an earlier result changes on the
    /// next Sense; each sensor adds at most one entity, so the same object can appear twice.
    /// </summary>
    public List<GameObject> Sense(string aspect) {
        senseList.Clear();
        foreach (var sensor in Sensors) {
            GameObject e = sensor.GetEntityWithAspect(aspect);
            if (e != null)
                senseList.Add(e);
        }

        return senseList;
    }

    /// <summary>
    /// True when any sensor reports an entity with the Slope aspect.
    /// </summary>
    bool CheckSlope() {
        var resultList = Sense("Slope");
        bool sensed = false;
        if (resultList != null) {
            sensed = resultList.Count > 0;
        }

        return sensed;
    }

    public Pathfinding Move(Vector3 target, float speed, float rotationSpeed, bool flying = false, MovementDelegate movement = null) {
        if (pathManager == null) return Pathfinding.NoPath;

        bool inSlope = CheckSlope();

        bool partial = false;
        if (target != previousTarget) {
            path = pathManager.FindPath(cachedTransform.position, target, flying, true, out partial);
        }

        // Without a path the agent is not moved this frame.
        if (path == null) return Pathfinding.NoPath;

        // index is the agent's place along the path; while it is not the last edge, the agent
        // steers by the following edge.
        PathEdge closestEdge = PathManager.FindClosestEdge(cachedTransform.position, path);
        int index = path.IndexOf(closestEdge);
        Vector3 dir;
        Vector3 forward;
        if (index < path.Count - 1) {
            PathEdge nextEdge = path[index + 1];
            PathNode start = closestEdge.A, end = closestEdge.B;

            // Orients the current edge so start is the node it shares with the next edge; for
            // edges A-B then B-C, B's edges contain B-C, so start is B and end is A.
            if (closestEdge.B.Edges.Contains(nextEdge)) {
                start = closestEdge.B;
                end = closestEdge.A;
            }

            // Once within CloseEnoughDistance of that joint, aim at the far node of the next edge
            // instead.
            if ((cachedTransform.position - start.transform.position).magnitude < CloseEnoughDistance) {
                if (start == nextEdge.A) {
                    start = nextEdge.B;
                    end = nextEdge.A;
                }
                else {
                    start = nextEdge.A;
                    end = nextEdge.B;
                }
            }

            dir = start.transform.position - cachedTransform.position;
            // forward keeps only the x part of end-to-start, so facing turns only along the x axis
            // while dir may still point in y and z.
            forward = new Vector3(start.transform.position.x - end.transform.position.x, 0f, 0f);
        }
        else {
            // On the last edge the agent heads straight for the target.
            dir = target - cachedTransform.position;
            forward = new Vector3(dir.x, 0f, 0f);
        }

        // Normalized so the applied velocity has magnitude speed.
        dir.Normalize();

        RotateAndTranslate(dir, forward, flying, inSlope, speed, rotationSpeed, movement);

        return partial ? Pathfinding.PartialPath : Pathfinding.FullPath;
    }

    /// <summary>
    /// Below a dot product of 0.99 (about 8 degrees off) it only rotates, lerping by rotationSpeed
    /// times deltaTime capped at 1; otherwise it snaps to forward and moves.
    /// </summary>
    private void RotateAndTranslate(Vector3 dir, Vector3 forward, bool flying, bool slope, float speed, float rotationSpeed, MovementDelegate movement) {
        forward.Normalize();

        Vector3 currentDir = transform.TransformDirection(0f, 0f, 1f);
        if (Vector3.Dot(currentDir, forward) < 0.99f) {
            if (movement != null)
                movement(Movement.Rotating, forward, currentDir);

            var targetRotation = Quaternion.LookRotation(forward);
            cachedTransform.rotation =
                Quaternion.Lerp(cachedTransform.rotation, targetRotation, Mathf.Min(rotationSpeed * Time.deltaTime, 1f));
        }
        else {
            transform.rotation = Quaternion.LookRotation(forward);

            if (movement != null)
                movement(Movement.Translating, forward, currentDir);


            var newVelocity = dir * speed;

            // Walking agents get the full velocity on a slope or when a 0.3-unit downward ray from
            // 0.2 above the origin hits; otherwise they keep their own vertical velocity so
            // gravity continues, and z is zeroed.
            if (!flying) {
                if(slope)
                {
                    rigidbody.velocity = newVelocity;
                }
                // using a raycast
                else if (Physics.Raycast(transform.position + new Vector3(0f, 0.2f, 0f), Vector3.down, 0.3f)){
                    rigidbody.velocity = newVelocity;
                }
                else {
                    rigidbody.velocity = new Vector3(newVelocity.x, rigidbody.velocity.y, 0f);
                }
            }
            else {
                rigidbody.velocity = newVelocity;
            }
        }
    }

    public void FireActionStarted(string id) {
        if (ActionStarted != null) {
            ActionStarted(id);
        }
    }

    public void FireActionStopped(string id) {
        if (ActionStopped != null) {
            ActionStopped(id);
        }
    }

    /// <summary>
    /// Fires stopped for a different previous action first, then always fires started, even when id
    /// repeats the last action.
    /// </summary>
    public void StartedAction(string id) {
        if (lastAction != id && !string.IsNullOrEmpty(lastAction)) {
            FireActionStopped(lastAction);
        }

        FireActionStarted(id);
        lastAction = id;
    }

    /// <summary>
    /// Fires events only when id changes, so an action executing every frame raises started once.
    /// </summary>
    public void ExecutingAction(string id) {
        if (id != lastAction) {
            if (!string.IsNullOrEmpty(lastAction)) {
                FireActionStopped(lastAction);
            }

            FireActionStarted(id);
        }

        lastAction = id;
    }

    /// <summary>
    /// Clearing lastAction means the next action starts without another stopped event.
    /// </summary>
    public void StoppedAction(string id) {
        FireActionStopped(id);
        lastAction = null;
    }
}
