/*
 * Drives the travel menu. ButtonNode, CloseTravelMenu and WaypointNode are action nodes that fire
 * the travel-menu event, and ButtonNode also records a spawn point and loads its destination
 * level. LevelUnlock writes world-state flags that mark levels as unlocked and ship-map children
 * as visited. TravelMenuButton and TravelMenuStation read those flags, plus the loaded level name,
 * to style each entry, and each frame they raycast the mouse through the UI camera to show hover
 * feedback.
 */
using UnityEngine;

public class ButtonNode :ObjectActionNode {
    public int DestinationSpawn;
    public string DestinationLevel;

    /// <summary>
    /// The spawn index is written under "spawnpoint" + DestinationLevel before the load is
    /// requested; e.g. level "Dock" with spawn 2 stores 2 at "spawnpointDock".
    /// </summary>
    public override void EnableNode() {
        events_manager.FireTravelMenuCalled();
        WorldState.Instance.SaveIntState("spawnpoint" + DestinationLevel, DestinationSpawn);
        events_manager.justLoadThisLevel(DestinationLevel);
    }

    /// <summary>
    /// Does exactly what EnableNode does, so the button acts the same whichever way it is toggled.
    /// </summary>
    public override void DisableNode() {
        events_manager.FireTravelMenuCalled();
        WorldState.Instance.SaveIntState("spawnpoint" + DestinationLevel, DestinationSpawn);
        events_manager.justLoadThisLevel(DestinationLevel);
    }
    public override void BreakNode() { }

    public override void EnableInstant() { }
    public override void DisableInstant() { }
    public override void Awaking() { }
    public override void Starting() { }
}

public class CloseTravelMenu :ObjectActionNode {
    public override void EnableNode() {
        events_manager.FireTravelMenuCalled();
    }

    public override void DisableNode() {
        events_manager.FireTravelMenuCalled();
    }
    public override void BreakNode() { }

    public override void EnableInstant() { }
    public override void DisableInstant() { }
    public override void Awaking() { }
    public override void Starting() { }
}

public class LevelUnlock :ObjectActionNode {
    public string[] StationLevels;
    public string[] ChildLevels;

    /// <summary>
    /// Marks the currently loaded level's bool state true, then applies the station and child
    /// lists; empty lists are skipped.
    /// </summary>
    public override void EnableNode() {
        WorldState.Instance.SaveBoolState(Application.loadedLevelName, true);

        if (StationLevels.Length > 0) {
            ProcessStations();
        }

        if (ChildLevels.Length > 0) {
            ProcessChildren();
        }
    }

    /// <summary>
    /// Identical to EnableNode, so either toggle unlocks.
    /// </summary>
    public override void DisableNode() {
        WorldState.Instance.SaveBoolState(Application.loadedLevelName, true);

        if (StationLevels.Length > 0) {
            ProcessStations();
        }

        if (ChildLevels.Length > 0) {
            ProcessChildren();
        }
    }

    private void ProcessChildren() {
        foreach (string Level in ChildLevels) {
            // Child levels are stored under a key with the "_ShipMapLevelState" suffix, separate
            // from the station unlock key, as the visited state the ship map node reads.
            WorldState.Instance.SaveIntState(Level + "_ShipMapLevelState", (int)ShipMapNodeStates.visited);
            events_manager.ShipMapPieceUnlock(Level);
        }
    }

    private void ProcessStations() {
        foreach (string Level in StationLevels) {
            // TravelMenuButton and TravelMenuStation read this same key, looked up by level name.
            WorldState.Instance.SaveBoolState(Level, true);
        }
    }

    public override void BreakNode() { }

    public override void EnableInstant() { }
    public override void DisableInstant() { }
    public override void Awaking() { }
    public override void Starting() { }
}

public class TravelMenuButton :   MonoBehaviour {
    private ButtonNode node;
    private DMObjectAccess access;
    public tk2dSprite Arrow;
    public tk2dSprite Background;
    public tk2dSprite IconImage;
    public tk2dSprite IconBackground;
    /// <summary>
    /// Icon colours as authored, captured in Start and reapplied by EnableButton.
    /// </summary>
    private Color IconBackgroundColor;
    private Color IconImageColor;
    public tk2dTextMesh Name;
    private Color NameColor;
    public tk2dSprite Overlay;
    private Camera UICamera;

    public Color CurrentLevelColor = new Color(1f, 0f, 0f, 1f);
    public Color DisabledColor = new Color(0f, 1f, 0f, 1f);

    /// <summary>
    /// The unlocalised message key from DMObjectAccess, kept because EnableButton overwrites
    /// Message with the composed, localised text.
    /// </summary>
    private string originalMessage;

    // Use this for initialization
    void Start() {
        IconBackgroundColor = IconBackground.color;
        IconImageColor = IconImage.color;

        // The ButtonNode and DMObjectAccess live on the Background sprite's object, not on this
        // one.
        node = Background.gameObject.GetComponent<ButtonNode>();
        access = Background.GetComponent<DMObjectAccess>();

        originalMessage = access.Message;

        GameObject UICameraObject = GameObject.FindGameObjectWithTag("UICamera");
        if (UICameraObject != null) {
            UICamera = UICameraObject.GetComponent<Camera>();
            if (UICamera == null) {
                Debug.LogWarning("TravelMenuButton script can't find ");
            }
        } else {
            Debug.LogWarning("TravelMenuButton script can't acquire UI camera.");
        }

        SetStatus();
    }

    void Update() {
        if (UICamera != null) {
            Ray MousePointer = UICamera.ScreenPointToRay(Mouse.GetMousePosition());
            RaycastHit Hit;

            bool overlap = false;

            // Hover test: the ray from the mouse must hit the Background object itself, within the
            // camera's far clip distance and only on layers in mask 256.
            if (Physics.Raycast(MousePointer, out Hit, UICamera.farClipPlane, 256)
                && Hit.collider.gameObject == Background.gameObject) {
                overlap = true;
            }

            // Overlay is set every frame, so it disappears as soon as the pointer leaves.
            Overlay.gameObject.SetActive(overlap);
        }
    }

    /// <summary>
    /// The loaded level takes precedence over world state; otherwise the button is enabled when
    /// GetBoolState returns true for the destination, and the out value itself is not read.
    /// </summary>
    void SetStatus() {
        if (Application.loadedLevelName == node.DestinationLevel) {
            CurrentLevelButton();
        } else {
            bool status;
            if (WorldState.Instance.GetBoolState(node.DestinationLevel, out status)) {
                EnableButton();
            } else {
                DisableButton();
            }
        }
    }

    /// <summary>
    /// Current level: inactive with a "#currentstation" inactive message, tinted CurrentLevelColor,
    /// with the arrow shown.
    /// </summary>
    void CurrentLevelButton() {
        access.ActiveSet(false);
        access.InteractiveSet(true, true);
        access.InactiveMessage = "#currentstation";
        Background.color = CurrentLevelColor;
        Arrow.renderer.enabled = true;
    }

    void EnableButton() {
        access.ActiveSet(true);
        access.InteractiveSet(true, true);
        access.Message = localization.GetPhrase("#usetotravel") + " " + localization.GetPhrase(originalMessage);
        Background.color = Color.white;
        Arrow.renderer.enabled = false;
        IconBackground.color = IconBackgroundColor;
        IconImage.color = IconImageColor;
    }

    void DisableButton() {
        access.ActiveSet(false);
        access.InteractiveSet(true, true);
        access.InactiveMessage = "#lockedstation";
        Arrow.renderer.enabled = false;
        Background.color = DisabledColor;
        IconBackground.color = DisabledColor;
        IconImage.color = DisabledColor;
    }
}

public class TravelMenuStation :   MonoBehaviour {
    public string LevelName;
    public tk2dSprite Current;
    public tk2dSprite Highlighted;
    public tk2dSprite Unvisited;
    public tk2dSprite Visited;
    private Camera UICamera;

    /// <summary>
    /// Computed once in Start; Update resets Status to it each frame and only overrides it with
    /// Highlighted while hovered.
    /// </summary>
    StationStatus StartStatus;
    StationStatus Status;

    // Use this for initialization
    void Start() {
        GameObject UICameraObject = GameObject.FindGameObjectWithTag("UICamera");
        if (UICameraObject != null) {
            UICamera = UICameraObject.GetComponent<Camera>();
            if (UICamera == null)
                Debug.LogWarning("TravelMenuStation (pre_TravelMenu) couldn't acquire Camera script on UI Camera object.");
        } else {
            Debug.LogWarning("TravelMenuStation (pre_TravelMenu) couldn't acquire UI camera.");
        }
        StartStatus = GetStatus();
        Status = StartStatus;
        SetSprite(Status);
    }

    /// <summary>
    /// Exactly one of the four sprites is active for any status.
    /// </summary>
    void SetSprite(StationStatus status) {
        Current.gameObject.SetActive(status == StationStatus.Current);
        Highlighted.gameObject.SetActive(status == StationStatus.Highlighted);
        Unvisited.gameObject.SetActive(status == StationStatus.Unvisited);
        Visited.gameObject.SetActive(status == StationStatus.Visited);
    }

    /// <summary>
    /// Same precedence as TravelMenuButton.SetStatus: the current level first, then a world-state
    /// entry for LevelName means Visited.
    /// </summary>
    StationStatus GetStatus() {
        if (Application.loadedLevelName == LevelName) {
            return StationStatus.Current;
        }

        bool status;
        if (WorldState.Instance.GetBoolState(LevelName, out status)) {
            return StationStatus.Visited;
        }

        return StationStatus.Unvisited;
    }

    void Update() {
        if (UICamera != null) {
            Status = StartStatus;

            Ray MousePointer = UICamera.ScreenPointToRay(Mouse.GetMousePosition());
            RaycastHit Hit;

            // Unlike the button, the hit must be this station's own object.
            if (Physics.Raycast(MousePointer, out Hit, UICamera.farClipPlane, 256)
                && Hit.collider.gameObject == gameObject) {

                Status = StationStatus.Highlighted;
            }

            SetSprite(Status);
        }
    }

    enum StationStatus {
        Current, Highlighted, Unvisited, Visited
    }

}

public class WaypointNode :ObjectActionNode {
    public override void EnableNode() {
        events_manager.FireTravelMenuCalled();
    }

    public override void DisableNode() {
        events_manager.FireTravelMenuCalled();
    }
    public override void BreakNode() { }

    public override void EnableInstant() { }
    public override void DisableInstant() { }
    public override void Awaking() { }
    public override void Starting() { }
}
