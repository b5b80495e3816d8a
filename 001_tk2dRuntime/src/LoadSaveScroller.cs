/*
 * Drives a scroll handle between TopPos and BottomPos using the mouse wheel, the "VerticalPad"
 * axis, or dragging the handle. Each handle move shifts the save list anchor by a proportional
 * amount in the opposite direction. Update does nothing until SetSaveListHeight has set a nonzero
 * height. Start is guarded by Started, so SetSaveListHeight can call it early without repeating
 * the setup.
 */
using UnityEngine;

// parent is scroller, SaveGameList is child
public class LoadSaveScroller : MonoBehaviour {
    /// <summary>
    /// These scale raw wheel and pad axis values into local-position units per frame.
    /// </summary>
    private const float MOUSE_SCROLL_SENSITIVITY = 150f, PAD_SCROLL_SENSITIVITY = 9f;
    public float TopPos, BottomPos;
    private float ScrollRange;
    private Transform SaveList;
    private Camera MenuCamera;
    LayerMask layerMask;
    float SaveListOriginalPos;
    float SaveListHeight;
    bool MouseDownForScrolling;
    bool Started;
    float mouseY;

    void Start() {
        if (Started) { return; }
        transform.localPosition = new Vector3(transform.localPosition.x, TopPos, transform.localPosition.z);
        ScrollRange = Mathf.Abs(TopPos - BottomPos);
        SaveList = SavedGamesListController.Get().SaveGameListAnchor;
        SaveListOriginalPos = SaveList.transform.localPosition.y;
        MenuCamera = SavedGamesListController.Get().MenuCamera;
        // The bitmask selects only the "Menu" layer, so the drag raycast ignores other colliders.
        layerMask = (LayerMask)(int)(1 << LayerMask.NameToLayer("Menu"));
        Started = true;
    }
    
    public void SetSaveListHeight(float newHeight, bool resetToTop) {
        Start(); // bug fix - OnEnable is getting called before Start
        bool hadListHeight = true;
        // A zero height means this is the first call; without resetToTop the list is then not
        // repositioned.
        if (SaveListHeight == 0) { hadListHeight = false; }
        this.SaveListHeight = newHeight;
        if (resetToTop) {
            transform.localPosition = new Vector3(transform.localPosition.x, TopPos, transform.localPosition.z);
            SaveList.transform.localPosition = new Vector3(SaveList.transform.localPosition.x, SaveListOriginalPos, SaveList.transform.localPosition.z);
        } else if (hadListHeight) {
            // The list is placed again from the handle's offset below TopPos, using the new
            // height, so the two stay aligned after the list changes size.
            float originalPos = transform.localPosition.y;
            SaveList.transform.localPosition = new Vector3(SaveList.transform.localPosition.x, 
                    SaveListOriginalPos + ScrollerPosChangeToListPosChange(originalPos - TopPos), 
                    SaveList.transform.localPosition.z);
        }
    }

    void Update() {
        if (SaveListHeight == 0) { return; }
        
        float axis = Input.GetAxis("Mouse ScrollWheel")*MOUSE_SCROLL_SENSITIVITY + 
            cInput.GetAxis("VerticalPad")*PAD_SCROLL_SENSITIVITY;
        if (axis != 0) {
            HandleScrollDelta(axis);
        }           
    
        bool mouseDown = Input.GetMouseButton(0);
        
        // if we were scrolling, stop. return.
        if (!mouseDown) {
            MouseDownForScrolling = false;
        // only check for mouse click down if we're not scrolling already        
        } else if (Input.GetMouseButtonDown(0)) {
            // let's check if we're within bounds. raycast down. check if we hit. if so use direction delta
            Ray ray = MenuCamera.ScreenPointToRay(Mouse.GetMousePosition());
            RaycastHit hit;
            // A drag starts only when the press ray hits this object's own collider. That frame
            // returns early, so no movement is applied on the press itself.
            if (Physics.Raycast(ray, out hit, MenuCamera.farClipPlane, layerMask) 
                        && hit.collider.gameObject == gameObject) {
                MouseDownForScrolling = true;
                mouseY = Mouse.GetMousePosition().y;
                return;
            }
        }
        
        // if not in scrolling state, return.
        if (!MouseDownForScrolling) { return; }
        
        float currentY = Mouse.GetMousePosition().y;
        // The change in screen-space mouse Y is added straight to the handle's local Y, with no
        // unit conversion.
        float delta = currentY - mouseY;
        if (delta == 0) { return; }
        mouseY = currentY;
        
        HandleScrollDelta(delta);
    }
    
    private float ScrollerPosChangeToListPosChange(float change) {
        // The change is mapped through the list's overflow beyond the range. With height 500 and
        // range 100, a handle move of -10 gives -10 * 400 * -1 / 100 = +40. The full range of -100
        // moves the list +400.
        return change * (SaveListHeight - ScrollRange)*-1 / ScrollRange;
    }

    private void HandleScrollDelta(float delta) {
        // update position,clamping to np outside permitted positions
        var prev = transform.localPosition.y;
        var newYAttempt = prev + delta;
        // The clamp takes BottomPos as its minimum and TopPos as its maximum, so TopPos is
        // expected to be the larger value.
        var newY = Mathf.Clamp(newYAttempt, BottomPos, TopPos);
        transform.localPosition = new Vector3(transform.localPosition.x, 
                newY, 
                transform.localPosition.z);
        // move the save game list in the opposite direction
        var moved = newY - prev;
        var listChange = ScrollerPosChangeToListPosChange(moved);
        SaveList.transform.localPosition = new Vector3(SaveList.transform.localPosition.x,
                SaveList.transform.localPosition.y + listChange,
                SaveList.transform.localPosition.z);
    }
}
