/*
 * Tracks one ship-map level's exploration state (undiscovered, discovered or visited), stores it
 * in WorldState under MapName + "_ShipMapLevelState", and shows it as the background's visibility
 * and colour. On enable it subscribes to objective and map events, loads the saved state, then
 * promotes itself if the level is flagged visible on the map or is the loaded scene, and finally
 * redraws. SetState saves and redraws only when the value changes, and every call in a
 * non-undiscovered state reveals undiscovered children. CheckObjective rebuilds markers for up to
 * three in-progress objectives set in this level.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ShipMapNode : MonoBehaviour
{
	public ShipMapNodeStates NodeState;
    public string MapName = "N\\A";
    private string DisplayName;
	public tk2dSlicedSprite Background;
	public tk2dSlicedSprite Glow;
	public tk2dTextMesh Text;
	public GameObject ObjectiveDisplay;
	public GameObject ObjectiveDisplayPrefab;
	private pooling_pool ObjectiveDisplays;
    public ShipMapContainer Container;
    public ShipMapNode[] Children;
    /// <summary>
    /// True only while MapName equals the loaded scene's name; ProcessState passes it to Highlight.
    /// </summary>
    private bool current = false;

    public Color DiscoveredColour = new Color(0.39f, 0.39f, 0.39f);
    public Color ExploredColour = new Color(0.134f, 0.185f, 0.256f);
    private int objective_offset_x;

    void Awake()
    {
		// The pool is built in Awake so it exists before any objective event reaches
		// CheckObjective through the handlers added in OnEnable.
		ObjectiveDisplays = new pooling_pool(ObjectiveDisplayPrefab, 2);
    }

    void OnEnable()
    {
		events_manager.onUnlockingObjective += CheckObjective;
		events_manager.onCompletingObjective += CheckObjective;
        events_manager.onShipMapPieceUnlocking += CheckEventLevel;
        events_manager.MapLevelVisable += CheckVisibleLevel;
        // LoadState must come first so the two checks compare against the saved state.
        // ProcessState is called last because SetState skips redrawing when the loaded value
        // equals the serialized NodeState, and because current is only set after SetState has
        // drawn.
        LoadState();
        CheckVisibleLevel(MapName);
        CheckCurrentLevel(Application.loadedLevelName);
        ProcessState(NodeState);
    }

    void OnDisable()
    {
		events_manager.onUnlockingObjective -= CheckObjective;
		events_manager.onCompletingObjective -= CheckObjective;
        events_manager.onShipMapPieceUnlocking -= CheckEventLevel;
        events_manager.MapLevelVisable -= CheckVisibleLevel;
    }

    void LoadState()
    {
        int state;
        // With no saved key the node becomes undiscovered; SetState writes that back only if
        // NodeState held something else.
        if (!WorldState.Instance.GetIntState(MapName + "_ShipMapLevelState", out state))
            SetState(ShipMapNodeStates.undiscovered);
        else
            SetState((ShipMapNodeStates)state);
    }

    void CheckCurrentLevel(string LevelName)
    {
        if(MapName == LevelName)
        {
            // Being in this scene always promotes the node to visited, whatever was saved.
            SetState(ShipMapNodeStates.visited);
            current = true;
        }
        else
        {
            current = false;
        }
    }
	
	void CheckEventLevel(string LevelName)
    {
        // Only promotes to visited; an event for another level leaves this node unchanged.
        if(MapName == LevelName)
        {
            SetState(ShipMapNodeStates.visited);
        }
    }

    /// <summary>
    /// A level made visible on the map (its "_VisableInMap" key, saved before the event) shows at
    /// least as discovered.
    /// </summary>
    void CheckVisibleLevel(string LevelName)
    {
        bool visible;
        if (MapName == LevelName && NodeState == ShipMapNodeStates.undiscovered
            && WorldState.Instance.GetBoolState(MapName + "_VisableInMap", out visible) && visible)
        {
            SetState(ShipMapNodeStates.discovered);
        }
    }

    void SaveState(int state)
    {
        WorldState.Instance.SaveIntState(MapName + "_ShipMapLevelState", state);
    }

    void Start()
    {
        // For example, a MapName of "Bridge" produces the text "#Bridge_shipmapname".
        SetLevelName(string.Format("#{0}_shipmapname",MapName));
		// The argument is ignored; it only matches the objective event signature.
		CheckObjective(0);
    }

    void ProcessState(ShipMapNodeStates state)
    {
        switch (state)
        {
            case ShipMapNodeStates.undiscovered:
                // Undiscovered nodes hide their background; the colour is left as it was.
                Background.gameObject.SetActive(false);
                break;

            case ShipMapNodeStates.discovered:
                Background.gameObject.SetActive(true);
                Background.color = DiscoveredColour;
                break;

            case ShipMapNodeStates.visited:
                Background.gameObject.SetActive(true);
                Background.color = ExploredColour;
                break;
        }
        Highlight(current);
    }
	
	void CheckObjective(int unused)
    {
        List<story_objective> objectives = new List<story_objective>();
		// Pooled markers are returned before rebuilding, so repeated objective events do not stack
		// markers.
		ObjectiveDisplays.DisableAll();
		
		foreach (story_objective obj in story_storage.objectives.Values)
		{
			if(obj.GetState() == storyStates.inprogress && obj.level_name == MapName)
            {
                objectives.Add(obj);
			} 
		}
		
		if(objectives.Count > 0)
		{
			// The first objective uses the fixed ObjectiveDisplay; any others come from the pool
			// and are parented under it.
			ObjectiveDisplay.GetComponent<Minimap_Objective_Blink>().ColourSprites(objectives[0].IconColor);
			ObjectiveDisplay.gameObject.SetActive(true);
			
			if(objectives.Count > 1)
            {
                // Adds at most two pooled markers. With 2 objectives, i = 1 adds one and i = 2
                // returns; with 5, i = 1 and 2 are added and the rest are not shown.
                for(int i = 1; i < 3; i++)
                {
                    if (i == objectives.Count)
                        return;

                    Minimap_Objective_Blink blink = ObjectiveDisplays.giveObject().GetComponent<Minimap_Objective_Blink>();
                    blink.transform.parent = ObjectiveDisplay.transform;
                    blink.transform.localPosition = new Vector3(objective_offset_x * (i), 0 , i);
                    blink.ColourSprites(objectives[i].IconColor);
                }
            }
		}
		else
		{
			ObjectiveDisplay.gameObject.SetActive(false);
		}
    }

    void UnlockChildren()
    {
        foreach (ShipMapNode child in Children)
        {
            if (child == null)
                continue;

            // Only undiscovered children are promoted, so revealing never lowers a visited child
            // back to discovered. A child not enabled yet has not loaded its state, so its saved
            // state counts too.
            int saved;
            WorldState.Instance.GetIntState(child.MapName + "_ShipMapLevelState", out saved);
            if (child.NodeState == ShipMapNodeStates.undiscovered && saved == (int)ShipMapNodeStates.undiscovered)
            {
                child.SetState(ShipMapNodeStates.discovered);
                // child.SetState itself calls UnlockChildren, so revealing a node cascades
                // discovery down through its whole subtree.
                child.ProcessState(child.NodeState);
            }
        }
    }

    public void Clicked()
    {
    }

    public void Highlight(bool glowOn)
    {
        if (Glow != null)
        {
            // The glow replaces the background's rendering; without a Glow assigned, highlighting
            // does nothing.
            Background.renderer.enabled = !glowOn;
            Glow.gameObject.SetActive(glowOn);
        }
    }

    internal void SetState(ShipMapNodeStates state)
    {
        if (NodeState != state)
        {
            NodeState = state;
            SaveState((int)NodeState);
            ProcessState(NodeState);
        }
        // Runs on every call, even when the state did not change, so children are re-checked each
        // time.
        if (NodeState != ShipMapNodeStates.undiscovered)
            UnlockChildren();
    }

    private void SetLevelName(string name)
    {
        if (Text != null)
        {
            Text.text = name;
            Text.formatting = true;
            // Wraps at 75% of the background width, rounded up: a width of 101 gives ceil(75.75) =
            // 76.
            Text.wordWrapWidth = Mathf.CeilToInt(Background.dimensions.x * 0.75f);
            Text.Commit();
        }
    }
}
