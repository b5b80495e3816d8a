/*
 * Keeps global UI state: a static count of open panels, the time of the last panel close, and a
 * registry of DMObjectAccess objects that gamepad stick input moves between. PanelOpened and
 * PanelClosed raise the UI-changed event. An instance reacts by subscribing to stick movement when
 * the first panel opens and unsubscribing when the last one closes. Stick input then moves
 * ActiveGamepadUIObject through the registered on-screen objects using utils.Sorters, and each
 * instance also spawns its configured prefabs in Awake.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIManager : MonoBehaviour {
    public bool ResetPosition;
    public GameObject[] InstantiateOnStart;
    public GameObject[] InstantiateAndParent;

    bool wasAnyPanelOpen;

    /// <summary>
    /// Shared across all instances; PanelClosed clamps it at 0, so extra closes never make it
    /// negative.
    /// </summary>
    static int uiMonitorCount = 0;
    static float lastPanelCloseTime = 0f;

    public static DMObjectAccess ActiveGamepadUIObject { get; private set; }

    public static bool IsAnyPanelOpen() {
        return uiMonitorCount > 0;
    }

    public static void PanelOpened() {
        uiMonitorCount++;
        events_manager.UIChanged();
    }

    public static void PanelClosed() {
        uiMonitorCount--;

        if (uiMonitorCount < 0)
            uiMonitorCount = 0;

        lastPanelCloseTime = Time.time;
        events_manager.UIChanged();
    }

    public static bool WasPanelClosedThisFrame() {
        // Time.time is fixed within a frame, so this is true only during the frame of the most
        // recent close.
        return lastPanelCloseTime == Time.time;
    }

    private class TrackedUIObject {
        public readonly DMObjectAccess dmobject;
        public readonly Transform transform;

        public TrackedUIObject(DMObjectAccess obj) {
            dmobject = obj;
            transform = obj.transform;
        }
    }

    static List<TrackedUIObject> GUIObjects = new List<TrackedUIObject>();
    static Camera interfaceCamera;

    /// <summary>
    /// Static so that several UIManager instances never subscribe the stick handler twice.
    /// </summary>
    static bool BNavHooked = false;

    static void UIDebugLog(string message) {
    }

    static void UIDebugLog(string format, params object[] args) {
        UIDebugLog(string.Format(format, args));
    }

	// Use this for initialization
	void Awake () {
        CreateThem();

        events_manager.UIChangedEvent += OnUIChanged;
	}

    void Start() {
        if (GameObject.FindGameObjectWithTag("UICamera"))
            interfaceCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
        else
            UIDebugLog("Failed to find interface camera");
    }

    void OnUIChanged() {
        bool isOpen = IsAnyPanelOpen();
        if (isOpen && !wasAnyPanelOpen) {
            if (!BNavHooked) {
                events_manager.onPlayerMovedGamepadStick += OnPlayerMovedGamepadStick;
                BNavHooked = true;
            }
        }
        else if (wasAnyPanelOpen && !isOpen) {
            if (BNavHooked) {
                events_manager.onPlayerMovedGamepadStick -= OnPlayerMovedGamepadStick;
                BNavHooked = false;
            }

            // When the last panel closes, the selection resets to the first object in the Right
            // direction.
            ActiveGamepadUIObject = GetFirstObject(UINavDirection.Right);
        }

        wasAnyPanelOpen = isOpen;
    }

    public static void AddTrackedObject(DMObjectAccess obj) {
        GUIObjects.Add(new TrackedUIObject(obj));
    }

    public static void RemoveTrackedObject(DMObjectAccess obj) {
        // First throws InvalidOperationException if obj was never added, so only registered
        // objects may be removed.
        GUIObjects.Remove(GUIObjects.First(x => x.dmobject == obj));

        if (ActiveGamepadUIObject == obj)
            ActiveGamepadUIObject = null;
    }

    static void OnPlayerMovedGamepadStick(UINavDirection dir) {
        if (MenuController.IsMenuOpen())
            return;
        
        // Starts from the first object in the stick's direction when nothing is selected;
        // otherwise steps on from the current one.
        ActiveGamepadUIObject = ActiveGamepadUIObject == null ? GetFirstObject(dir) : GetNextObject(dir);
    }

    static DMObjectAccess GetFirstObject(UINavDirection dir) {
        
        // Each object's transform position is tested as it stands against a pixel rect of the
        // screen, e.g. 0..1920 by 0..1080.
        Rect screenArea = new Rect(0, 0, Screen.width, Screen.height);
        
        var objectsOnScreen = GUIObjects.Where(x => screenArea.Contains(x.transform.position) && x.dmobject.gameObject.activeInHierarchy).Select(x => x.dmobject).ToList();
        return utils.Sorters.GetFirstObject(dir, objectsOnScreen);
    }

    static DMObjectAccess GetNextObject(UINavDirection dir) {
        UIDebugLog("Direction: {0}", dir);

        UIDebugLog("All objects: {0}", string.Join(", ", GUIObjects.Select(x => string.Format(
            "{0} ({1:0.00} {2:0.00})", x.dmobject.name, x.transform.position.x, x.transform.position.y)).ToArray()));

        Rect screenArea = new Rect(0, 0, Screen.width, Screen.height);
        // The current selection stays in the candidate list even when it is off-screen or
        // inactive, so the sorter has it as a starting point.
        var objectsOnScreen = GUIObjects.Where(x => x.dmobject == ActiveGamepadUIObject || (screenArea.Contains(x.transform.position) && x.dmobject.gameObject.activeInHierarchy))
            .Select(x => x.dmobject).ToList();

        UIDebugLog("Sending in list: {0}", string.Join(", ", objectsOnScreen.Select(x => string.Format(
            "{0} ({1:0.00} {2:0.00})", x.name, x.transform.position.x, x.transform.position.y)).ToArray()));

        DMObjectAccess ret = utils.Sorters.GetNextObjectUI(dir, objectsOnScreen, ActiveGamepadUIObject, true);

        UIDebugLog("Next obj is {0}", ret == null ? "NULL" : ret.name);

        return ret;
    }

    void CreateThem() {
        foreach (GameObject go in InstantiateOnStart) {
            // Null slots in InstantiateOnStart are skipped.
            if (go)
                Object.Instantiate(go);
        }

        foreach (GameObject go in InstantiateAndParent) {
            GameObject ret = Instantiate(go, go.transform.position, go.transform.rotation) as GameObject;
            // Each copy becomes a child placed at this manager's origin.
            ret.transform.parent = transform;
            ret.transform.localPosition = Vector3.zero;
        }
    }
}
