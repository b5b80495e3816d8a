/*
 * Slides the whole menu container one or two screen widths or one height between precomputed
 * positions, and tweens the back buttons of the load/save, options and brightness calibration
 * screens along with it. SwitchTo is a small state machine. Each allowed transition sets State to
 * Moving, records the destination slot, raises MovingNow with a direction and duration, and starts
 * tweens. The container tween's finish callback then sets the requested state. Requests made while
 * Moving are ignored. The slot positions and parked panels are recomputed from Screen size at
 * Start and after each resolution change.
 */
using System;
using UnityEngine;

public class MenusMovementController : MonoBehaviour
{
    [Serializable]
    public class HoverColorMap
    {
        public Color from;
        public Color to;
    }

    /// <summary>
    /// Raised at the start of each sliding transition with a direction and MenuTransitionTime; not
    /// raised for the instant switch into first brightness calibration.
    /// </summary>
    public event MovingDelegate MovingNow;

    public GameObject Logo;

    /// <summary>
    /// Duration passed to every tween and to MovingNow.
    /// </summary>
    public float MenuTransitionTime = 0.4f;
    /// <summary>
    /// Count is not a position; it only sizes menuPositions.
    /// </summary>
    private enum MenuPos
    {
        Centered,
        MovedToRight,
        MovedToLeft,
        MovedUp,
        MovedDown,
        MovedToLeftTwice,
        Count
    }

    public MenusState State { get; private set; }

    /// <summary>
    /// Container local positions indexed by MenuPos, all derived from the Centered entry.
    /// </summary>
    private Vector3[] menuPositions;

    /// <summary>
    /// Changed at the start of a transition rather than at its end, so the back-button getters
    /// already compute the destination layout when the tweens are created.
    /// </summary>
    private MenuPos currentMenuPos = MenuPos.Centered;

    // Menus
    public MenuController Menu;
    public OptionsController Options;
    public SavedGamesListController SavedGamesList;

    // Options Extras
    public BrightnessCalibrationController BrightnessCalibration;

    // Back buttons
    public GameObject BackButtonLoadSave;
    public GameObject BackButtonOptions;
    public GameObject BackButtonBrightnessCalibration;

    /// <summary>
    /// Back buttons sit at these offsets from the left edge of whichever screen they belong to.
    /// </summary>
    public float BackXOffset = 80;
    public float BackYOffset = -80;

    public HoverColorMap[] LoadSaveAndOptionsHoverColors;

    public delegate void MovingDelegate(MenuMovementDirection newDirection, float transitionTime);

    void Start()
    {
        menuPositions = new Vector3[(int)MenuPos.Count];
        // Centered is captured from the scene-authored position once, and every other slot is an
        // offset from it.
        menuPositions[(int)MenuPos.Centered] = transform.localPosition;
        UpdateMovedPositions();

        events_manager.ScreenResolutionChange += OnScreenResolutionChanged;

        // The calibration panel is parked two screen widths to the right, with its back button at
        // the same x plus BackXOffset, and the button stays hidden until a calibration transition
        // activates it.
        BrightnessCalibration.gameObject.transform.localPosition = new Vector3(
            2 * Screen.width,
            BrightnessCalibration.gameObject.transform.localPosition.y,
            BrightnessCalibration.gameObject.transform.localPosition.z
        );

        BackButtonBrightnessCalibration.transform.localPosition = new Vector3(
            2 * Screen.width + BackXOffset,
            BackYOffset,
            BackButtonBrightnessCalibration.transform.localPosition.z
        );

        BackButtonBrightnessCalibration.SetActive(false);
    }

    void OnDestroy()
    {
        events_manager.ScreenResolutionChange -= OnScreenResolutionChanged;
    }

    private Vector3 GetUpdatedLoadSaveBackButtonPos()
    {
        // At width 1280 and offset 80, the button is at x 80 while the menu is MovedToRight and at
        // -1200 otherwise.
        if (currentMenuPos == MenuPos.MovedToRight)
        {
            return new Vector3(
                BackXOffset,
                BackYOffset,
                BackButtonLoadSave.transform.localPosition.z
            );
        }
        else
        {
            return new Vector3(
                -Screen.width + BackXOffset,
                BackYOffset,
                BackButtonLoadSave.transform.localPosition.z
            );
        }
    }

    private Vector3 GetUpdatedOptionsBackButtonPos()
    {
        // At width 1280 and offset 80, this gives -1200 for MovedToLeftTwice, 80 for MovedToLeft
        // and 1360 for every other slot.
        switch (currentMenuPos)
        {
            case MenuPos.MovedToLeftTwice:
                return new Vector3(
                    -Screen.width + BackXOffset,
                    BackYOffset,
                    BackButtonOptions.transform.localPosition.z
                );
            case MenuPos.MovedToLeft:
                return new Vector3(
                    BackXOffset,
                    BackYOffset,
                    BackButtonOptions.transform.localPosition.z
                );
            default:
                return new Vector3(
                    Screen.width + BackXOffset,
                    BackYOffset,
                    BackButtonOptions.transform.localPosition.z
                );
        }
    }

    private Vector3 GetUpdatedBrightnessCalibrationBackButtonPos()
    {
        // At width 1280 and offset 80, this gives 80 for MovedToLeftTwice and 1360 otherwise.
        if (currentMenuPos == MenuPos.MovedToLeftTwice)
        {
            return new Vector3(
                BackXOffset,
                BackYOffset,
                BackButtonBrightnessCalibration.transform.localPosition.z
            );
        }
        else
        {
            return new Vector3(
                Screen.width + BackXOffset,
                BackYOffset,
                BackButtonBrightnessCalibration.transform.localPosition.z
            );
        }
    }

    void OnScreenResolutionChanged()
    {
        // The coroutine defers the recompute to the end of the frame.
        StartCoroutine(UpdateMenuPosForResChange());
    }

    System.Collections.IEnumerator UpdateMenuPosForResChange()
    {
        yield return new WaitForEndOfFrame();

        UpdateMovedPositions();
        // Snaps straight to the current slot without a tween, so a resize during a slide jumps to
        // the destination while the running tweens carry on.
        transform.localPosition = menuPositions[(int)currentMenuPos];
    }

    /// <summary>
    /// Back-button positions are refreshed first from currentMenuPos. With Centered at x 0, y 0 and
    /// a 1280×720 screen: right is 1280, left is -1280, left twice is -2560, up is y -720 and down
    /// is y 720.
    /// </summary>
    void UpdateMovedPositions()
    {
        BackButtonLoadSave.transform.localPosition = GetUpdatedLoadSaveBackButtonPos();
        BackButtonOptions.transform.localPosition = GetUpdatedOptionsBackButtonPos();

        Vector3 centeredPos = menuPositions[(int)MenuPos.Centered];
        menuPositions[(int)MenuPos.MovedToRight] = new Vector3(
            centeredPos.x + Screen.width,
            centeredPos.y,
            centeredPos.z
        );
        menuPositions[(int)MenuPos.MovedToLeft] = new Vector3(
            centeredPos.x - Screen.width,
            centeredPos.y,
            centeredPos.z
        );
        menuPositions[(int)MenuPos.MovedUp] = new Vector3(
            centeredPos.x,
            centeredPos.y - Screen.height,
            centeredPos.z
        );
        menuPositions[(int)MenuPos.MovedDown] = new Vector3(
            centeredPos.x,
            centeredPos.y + Screen.height,
            centeredPos.z
        );
        menuPositions[(int)MenuPos.MovedToLeftTwice] = new Vector3(
            centeredPos.x - 2 * Screen.width,
            centeredPos.y,
            centeredPos.z
        );

        BrightnessCalibration.gameObject.transform.localPosition = new Vector3(
            2 * Screen.width,
            BrightnessCalibration.gameObject.transform.localPosition.y,
            BrightnessCalibration.gameObject.transform.localPosition.z
        );

        BackButtonBrightnessCalibration.transform.localPosition = new Vector3(
            2 * Screen.width + BackXOffset,
            BackYOffset,
            BackButtonBrightnessCalibration.transform.localPosition.z
        );
    }

    /// <summary>
    /// Only the pairs listed below do anything. A request for the current state is logged and
    /// ignored, any request while Moving is dropped silently, and any other pair is logged as an
    /// error with State unchanged.
    /// </summary>
    public void SwitchTo(MenusState newState)
    {
        if (newState == State)
        {
            Debugf.Log("Tried to switch menus state to current state ({0})", State.ToString());
            return;
        }

        if (State == MenusState.Moving)
        {
            // Do nothing while already in motions, too complicated
            return;
        }
        else if (State == MenusState.StartingGame && newState == MenusState.AtFirstBrightnessCalibration)
        {
            State = MenusState.AtFirstBrightnessCalibration;

            BrightnessCalibration.gameObject.SetActive(true);
            BackButtonBrightnessCalibration.SetActive(true);

            BrightnessCalibration.gameObject.transform.localPosition = new Vector3(
                0,
                Screen.height,
                10
            );

            BackButtonBrightnessCalibration.transform.position = new Vector3(
                BackXOffset,
                Screen.height + BackYOffset,
                10
            );
        }
        else if (State == MenusState.AtOptions && newState == MenusState.AtBrightnessCalibration)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.MovedToLeftTwice;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.right, MenuTransitionTime);
            }

            BrightnessCalibration.gameObject.SetActive(true);
            BackButtonBrightnessCalibration.SetActive(true);

            TweenEngine.TweenCallback onFinishTween = () => { State = newState; };

            // Move menu to target place 
            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );

            // Move brightness callibration back button new target place 
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonBrightnessCalibration,
                GetUpdatedBrightnessCalibrationBackButtonPos(),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );

            // Move options back button new target place 
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonOptions,
                GetUpdatedOptionsBackButtonPos(),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );
        }
        else if (State == MenusState.AtBrightnessCalibration && newState == MenusState.AtOptions)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.MovedToLeft;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.left, MenuTransitionTime);
            }

            TweenEngine.TweenCallback onFinishTween = () => {
                State = newState;
                BrightnessCalibration.gameObject.SetActive(false);
                BackButtonBrightnessCalibration.SetActive(false);
            };

            // Move menu to target place 
            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );

            // Move brightness callibration back button new target place 
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonBrightnessCalibration,
                GetUpdatedBrightnessCalibrationBackButtonPos(),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );

            // Move options back button new target place 
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonOptions,
                GetUpdatedOptionsBackButtonPos(),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );
        }
        else if (State == MenusState.AtMenu && newState == MenusState.AtOptions)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.MovedToLeft;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.right, MenuTransitionTime);
            }

            Options.gameObject.SetActive(true);

            TweenEngine.TweenCallback onFinishTween = () => { State = newState; };

            // Move menu to target place 
            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );

            // Move options back button new target place 
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonOptions,
                GetUpdatedOptionsBackButtonPos(),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );

            Logo.renderer.enabled = false;
        }
        else if (State == MenusState.AtMenu && newState == MenusState.LoadSave)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.MovedToRight;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.left, MenuTransitionTime);
            }

            SavedGamesList.gameObject.SetActive(true);

            TweenEngine.TweenCallback onFinishTween = () => { State = newState; };

            // Move menu to target place 
            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );

            // Move load/save back button new target place 
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonLoadSave,
                GetUpdatedLoadSaveBackButtonPos(),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );

            Logo.renderer.enabled = false;
        }
        else if (State == MenusState.AtOptions && newState == MenusState.AtMenu)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.Centered;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.left, MenuTransitionTime);
            }

            TweenEngine.TweenCallback onFinishTween = () =>
            {
                State = newState;
                Options.gameObject.SetActive(false);
            };

            // Move menu to target place 
            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );

            // Move options back button new target place 
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonOptions,
                GetUpdatedOptionsBackButtonPos(),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );

            Logo.renderer.enabled = true;
        }
        else if (State == MenusState.LoadSave && newState == MenusState.AtMenu)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.Centered;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.right, MenuTransitionTime);
            }

            TweenEngine.TweenCallback onFinishTween = () =>
            {
                State = newState;
                SavedGamesList.gameObject.SetActive(false);
            };

            // Move menu to target place 
            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );

            // Move load/save back button new target place 
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonLoadSave,
                GetUpdatedLoadSaveBackButtonPos(),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );

            Logo.renderer.enabled = true;
        }
        else if (State == MenusState.AtMenu && newState == MenusState.Exiting)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.MovedUp;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.down, MenuTransitionTime);
            }

            TweenEngine.TweenCallback onFinishTween = () => { State = newState; };

            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );
        }
        else if (State == MenusState.AtMenu && newState == MenusState.StartingGame)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.MovedUp;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.up, MenuTransitionTime);
            }

            TweenEngine.TweenCallback onFinishTween = () => { State = newState; };

            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );
        }
        else if (State == MenusState.AtMenu && newState == MenusState.ContinueGame)
        {
            State = MenusState.Moving;
            currentMenuPos = MenuPos.MovedDown;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.up, MenuTransitionTime);
            }

            TweenEngine.TweenCallback onFinishTween = () => { State = newState; };

            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                targetPos,
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );
        }
        else if (State == MenusState.LoadSave && newState == MenusState.LoadGame)
        {
            // Load game starts from the load/save layout. The tween keeps the MovedToRight x and
            // takes the MovedDown y, so the container moves only vertically, although
            // currentMenuPos records MovedDown.
            State = MenusState.Moving;
            currentMenuPos = MenuPos.MovedDown;
            Vector3 targetPos = menuPositions[(int)currentMenuPos];
            Vector3 horizontalPos = menuPositions[(int)MenuPos.MovedToRight];
            if (MovingNow != null)
            {
                MovingNow.Invoke(MenuMovementDirection.up, MenuTransitionTime);
            }

            TweenEngine.TweenCallback onFinishTween = () => { State = newState; };

            TweenEngine.Tween(
                TweenType.Move,
                gameObject,
                new Vector3(horizontalPos.x, targetPos.y, horizontalPos.z),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                onFinishTween
            );

            // Move back button down with the menus
            TweenEngine.Tween(
                TweenType.Move,
                BackButtonLoadSave,
                new Vector3(
                    BackXOffset,
                    Screen.height + BackYOffset,
                    GetUpdatedLoadSaveBackButtonPos().z
                ),
                MenuTransitionTime,
                TweenEaseType.Linear,
                TweenFlags.RelativeToParent | TweenFlags.UI,
                0.0f,
                null,
                null,
                null
            );
        }
        else
        {
            Debug.LogError(string.Format("Tried to switch menus in a bad way ({0} -> {1})",
                State.ToString(), newState.ToString()));
        }
    }


    /// <summary>
    /// AtMenu, AtOptions, LoadSave and the two calibration states are resting screens, and Moving
    /// covers a running slide. SwitchTo has no transitions out of Exiting, LoadGame, ContinueGame
    /// or AtFirstBrightnessCalibration. The only way out of StartingGame is the instant switch to
    /// first calibration.
    /// </summary>
    public enum MenusState
    {
        AtMenu,
        AtOptions,
        Moving,
        Exiting,
        StartingGame,
        LoadGame,
        ContinueGame,
        LoadSave,
        AtBrightnessCalibration,
        AtFirstBrightnessCalibration
    }
}
