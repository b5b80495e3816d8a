/*
 * Highlights the interactive object under the mouse cursor, or the current gamepad object, with a
 * constant glow. Each instance adds its own HighlightableObject, registers its GameObject with the
 * shared static GlowHoverSystem while enabled, and calls RunUpdate every frame. RunUpdate does the
 * work once per frame: it finds the hovered object, calls EndHover on the old one and StartHover
 * on the new one. Opening a UI panel turns the glow off, and while a panel is open StartHover and
 * EndHover do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("Dark Matter/Effects/GlowOnHover")]
public class scr_glowOnHover : MonoBehaviour
{
    protected          HighlightableObject         ho;
    public             Color                       HighlightColour = new Color(0.2549f, 0.6509f, 0.8117f);
    public             Color                       DefaultColour = Color.white;
    bool                                           constantlyHighlighted = false;
    public             bool                        Objective;
    DMObjectAccess                                 acs;

    void Awake()
    {
        // A fresh HighlightableObject is added for each instance, so ho belongs to this component
        // alone.
        ho                              = gameObject.AddComponent<HighlightableObject>();
        acs = GetComponent<DMObjectAccess>();
    }

    void OnEnable()
    {
        events_manager.UIChangedEvent   += events_manager_UIChangedEvent;
        GlowHoverSystem.AddGlowObject   (gameObject);
    }

    void OnDisable()
    {
        events_manager.UIChangedEvent   -= events_manager_UIChangedEvent;
        GlowHoverSystem.RemoveGlowObject(gameObject);
    }

    void Update()
    {
        // Every enabled instance calls this, and the Time.time check inside limits the work to the
        // first call in a frame. Example: with 20 glow objects there are 20 calls per frame but
        // one raycast.
        GlowHoverSystem.RunUpdate     ();
    }

    void events_manager_UIChangedEvent()
    {
        if ( UIManager.IsAnyPanelOpen() )
        {
            ho.Off();
        }
    }

    public void StartHover()
    {
        if ( UIManager.IsAnyPanelOpen() )
        {
            return;
        }
        // A non-interactive object is kept unlit even while hovered.
        if ( !acs.CurrentlyInteractive() ) {
            ho.ConstantOff();
            return;
        }
        constantlyHighlighted = true;
        if ( constantlyHighlighted )
        {
            ho.ConstantOn(HighlightColour);
        }
        else
        {
            ho.ConstantOff();
        }
    }

    public void EndHover()
    {
        if (UIManager.IsAnyPanelOpen())
        {
            return;
        }
        if ( !acs.CurrentlyInteractive() ) {
            ho.ConstantOff();
            return;
        }
        ho.ConstantOff();
    }

    private static class GlowHoverSystem
    {
        private class GlowObject
        {
            public GlowObject(GameObject obj)
            {
                gameObject = obj;
                transform = obj.transform;
                

                // The object is registered even when it has no DMObjectAccess; only a warning is
                // logged.
                var dmObject = obj.GetComponent<DMObjectAccess>();
                if (dmObject == null)
                {
                    Debug.LogWarning(string.Format("(bug Alex about this) Added non-DMObject glow object to GlowHoverSystem (Object \"{0}\") (Parent \"{1}\")", obj.ToString(), (obj.transform.parent == null) ? "null" : obj.transform.parent.gameObject.ToString()));
                }
            }

            public GameObject gameObject { get; private set; }
            public Transform transform { get; private set; }
        }

        /// <summary>
        /// Static, so shared by every instance. OnEnable and OnDisable keep one entry per enabled
        /// component, and RemoveAll drops every entry for an object.
        /// </summary>
        private static List<GlowObject> GlowObjects = new List<GlowObject>();
        private static float LastUpdateTime = 0.0f;
        private static GameObject currentHover = null;

        public static void AddGlowObject(GameObject obj)
        {
            GlowObjects.Add(new GlowObject(obj));
        }

        public static void RemoveGlowObject(GameObject obj)
        {
            GlowObjects.RemoveAll(x => x.gameObject == obj);
        }

        public static void RunUpdate()
        {
            // LastUpdateTime is only stamped at the end, so if a call exits early at the
            // empty-list or pause check, later callers in that frame try again.
            if (Time.time == LastUpdateTime)
                return; // Already updated this frame

            if (GlowObjects.Count == 0)
                return; // No "glowable" objects

            // While paused, the current highlight stays as it is.
            if (Game.GetPauseState() != Game.State.Unpaused)
                return; // Only run in gameplay

            GameObject hitObject = GetHitObject();

            

            // Handle current hover
            if (currentHover != null)
            {
                // The old object is only ended and cleared if it is still registered.
                if(hitObject != currentHover )
                {
                    if (GlowObjects.FirstOrDefault(x => x.gameObject == currentHover) != null)
                    {
                        currentHover.GetComponent<scr_glowOnHover>().EndHover();
                        currentHover = null;
                    }
                    
                }
            }

            // Handle new hover
            if (hitObject != null && hitObject != currentHover)
            {
                // hitObject is the collider's own GameObject, so a collider on an unregistered
                // child does not start a hover.
                if (GlowObjects.FirstOrDefault(x => x.gameObject == hitObject) != null)
                {
                    hitObject.GetComponent<scr_glowOnHover>().StartHover();
                    currentHover = hitObject;
                }
                
            }
            
            LastUpdateTime = Time.time;


        }

        private static GameObject GetHitObject()
        {
            GameObject hitObject = null;
            switch (input_manager.PreferredControlMode)
            {
                case DMInputControlMode.KBMouse:
                    // Get object by looking in mouse direction
                    var mousePosition = Mouse.GetMousePosition();
                    var ray = Camera.main.ScreenPointToRay(mousePosition);

                    RaycastHit hit;
                    // The shift binds tighter than ^, so the mask is the camera's culling mask
                    // with the Debris layer bit flipped: if the camera renders Debris, the ray
                    // ignores that layer.
                    if (Physics.Raycast(ray, out hit, Camera.main.farClipPlane, Camera.main.cullingMask ^ 1 << LayerMask.NameToLayer("Debris")))
                    {
                        hitObject = hit.collider.gameObject;
                    }

                    break;

                // Gamepad mode uses the object DMObjectAccess reports as current, but only when it
                // carries this component. Any other mode leaves hitObject null, which ends the
                // current hover.
                case DMInputControlMode.GamePad:
                    DMObjectAccess currentGamepadObject = DMObjectAccess.CurrentGamepadObject;
                    if (currentGamepadObject != null && currentGamepadObject.GetComponent<scr_glowOnHover>() != null)
                    {
                        hitObject = currentGamepadObject.gameObject;
                    }
                    break;
            }
            return hitObject;
        }
    }
}
