/*
 * Builds the menu's vertical column of buttons from prefabs and tracks which one is hovered. Hover
 * comes from a mouse raycast or from gamepad stick steps, and a click or Fire button presses the
 * hovered button. The scene name picks whether this is the main menu or the in-game menu. The
 * in-game menu starts hidden and Escape toggles it. Hover and presses only work while the menu is
 * active and MenusMovementController reports AtMenu; in other states, stick input is forwarded to
 * the options, brightness or saved-games controller. A static Instance lets static helpers reach
 * the live menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public enum MenuType
    {
        MainMenu,
        IngameMenu
    }

    public MenuType MType { get; private set; }
    private MenuButton currentHover;
    private bool _isActive;

    /// <summary>
    /// The setter touches the stick subscription only when the value actually changes, so repeated
    /// sets to the same value never add HandleGamepadNav twice or remove it when it was never
    /// added.
    /// </summary>
    private bool isActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            if (value != _isActive)
            {
                if (value)
                {
                    events_manager.onPlayerMovedGamepadStick += HandleGamepadNav;
                }
                else
                {
                    events_manager.onPlayerMovedGamepadStick -= HandleGamepadNav;
                }
            }
            _isActive = value;
        }
    }

    public MenusMovementController Controller;

    /// <summary>
    /// Layout: the first button sits at (XStart, YStart) and each following button moves by Padding
    /// on y, so with 100 and -80 the buttons land at y 100, 20, -60 and so on.
    /// </summary>
    public float XStart = 120;
    public float YStart = 100;
    public float Padding = -80;

    public GameObject[] MainMenuButtonsToInit;
    public GameObject[] IngameMenuButtonsToInit;

    [Serializable]
    public class ButtonColorSet
    {
        public Color32 Background;
        public Color32 Text;
        public Color32 Icon;
    }
    public Color32 ButtonShadowColor;
    public ButtonColorSet ButtonDefaultColors;
    public ButtonColorSet ButtonDisabledColors;
    public ButtonColorSet ButtonHoverColors;


    /// <summary>
    /// Buttons in creation order, which is the order of the chosen prefab array.
    /// </summary>
    List<MenuButton> Buttons = new List<MenuButton>();
    public GameObject Logo;
    /// <summary>
    /// These three flags are all that IsButtonDisabled consults; continue and load are set from the
    /// save files in Awake, and save is changed by DisableSaveButton and EnableSaveButton.
    /// </summary>
    private bool continueEnabled = true;
    private bool loadEnabled = true;
    private bool saveEnabled = true;
    private LayerMask layerMask;

    // Only on first/start menu
    public GameObject tk2dUIManagerPrefab;

    public Camera MenuCamera;

    /// <summary>
    /// Set to the last menu that ran Awake and cleared in OnDestroy; IsMenuOpen relies on the null,
    /// while HandleGamepadLeftRight dereferences it directly.
    /// </summary>
    private static MenuController Instance;

    void Awake()
    {
        Instance = this;

        // The main menu turns active at once and greys out Continue and Load when no save file
        // exists.
        if (Application.loadedLevelName.Contains("startingScreen"))
        {
            MType = MenuType.MainMenu;
            isActive = true;
            continueEnabled = scr_LoadSaveManager.HasAnySaveFiles();
            loadEnabled = scr_LoadSaveManager.HasAnySaveFiles();

            Screen.showCursor = true;
        }
        else
        {
            MType = MenuType.IngameMenu;
            isActive = false;
        }


        // Only on first/start menu
        if (tk2dUIManagerPrefab != null)
        {
            // The spawned tk2d UI manager is pointed at this menu's camera.
            GameObject uimanager = Instantiate(tk2dUIManagerPrefab) as GameObject;
            uimanager.GetComponent<tk2dUIManager>().UICamera = MenuCamera;
        }
    }

    void OnDestroy()
    {
        Instance = null;
        // Unhooks the stick, so a push after the menu is gone does not reach it.
        isActive = false;
    }

    // Use this for initialization
    void Start()
    {
        float currY = YStart;
        GameObject[] buttonsToInit = MType == MenuType.MainMenu ? MainMenuButtonsToInit : IngameMenuButtonsToInit;
        foreach (var buttonPrefab in buttonsToInit)
        {
            GameObject newButon = Instantiate(buttonPrefab) as GameObject;
            MenuButton menuButton = newButon.GetComponent<MenuButton>();

            // Parenting comes before setting localPosition so the coordinates are relative to this
            // menu object.
            menuButton.transform.parent = transform;

            menuButton.transform.localPosition = new Vector3(XStart, currY, -1);
            // Instance already equals this, because Awake runs before Start.
            menuButton.MenuController = Instance;
            Buttons.Add(menuButton);

            currY += Padding;
            // Colours are chosen from the disable flags at creation time; later changes to
            // saveEnabled recolour through the save button methods.
            if (IsButtonDisabled(menuButton))
            {
                menuButton.SetColors(ButtonDisabledColors);
            }
            else
            {
                menuButton.SetColors(ButtonDefaultColors);
            }


            menuButton.Shadow.color = ButtonShadowColor;
        }

        if (MType == MenuType.IngameMenu)
        {
            // For the in-game menu, isActive is false here, so this hides every button and the
            // logo and fires the hidden event.
            EnableMenu(isActive);
        }

        // Bit mask holding only the "Menu" layer, so the hover raycast ignores everything else.
        layerMask = 1 << LayerMask.NameToLayer("Menu");
    }

    void OnEnable()
    {
        // Escape is listened to only while this component is enabled.
        events_manager.PlayerPressedEscape += OnPlayerPressedEscape;
    }

    void OnDisable()
    {
        events_manager.PlayerPressedEscape -= OnPlayerPressedEscape;
    }

    public bool IsOpen()
    {
        return isActive;
    }

    // Gamepad stuff
    public static void HandleGamepadLeftRight(UINavDirection dir)
    {
        if (Instance.Controller.State == MenusMovementController.MenusState.AtOptions)
        {
            Instance.Controller.Options.HandleGamepadLeftRight(dir);
        }
    }


    /// <summary>
    /// Routes a stick step to whichever screen is resting; the transitional and end states swallow
    /// it, and a state missing from this switch throws.
    /// </summary>
    public void HandleGamepadNav(UINavDirection dir)
    {
        switch (Instance.Controller.State)
        {
            case MenusMovementController.MenusState.AtMenu:
                _HandleGamepadNav(dir);
                break;
            case MenusMovementController.MenusState.AtOptions:
                Controller.Options.HandleGamepadNav(dir);
                break;
            case MenusMovementController.MenusState.AtBrightnessCalibration:
            case MenusMovementController.MenusState.AtFirstBrightnessCalibration:
                Controller.BrightnessCalibration.HandleGamepadNav(dir);
                break;
            case MenusMovementController.MenusState.LoadSave:
                Controller.SavedGamesList.HandleGamepadNav(dir);
                break;
            case MenusMovementController.MenusState.Moving:
            case MenusMovementController.MenusState.Exiting:
            case MenusMovementController.MenusState.StartingGame:
            case MenusMovementController.MenusState.LoadGame:
            case MenusMovementController.MenusState.ContinueGame:
                return; //nothing can happen
            default:
                throw new Exception("Unhandled MenusState value: " + Controller.State);
        }
    }
    // End Gamepad

    public void EnableMenu(bool active)
    {
        // Going through isActive also subscribes or unsubscribes the stick handler.
        isActive = active;
        foreach (MenuButton button in Buttons)
        {
            button.renderer.enabled = active;
            // Colliders are switched off too, so the hover raycast cannot find hidden buttons.
            button.collider.enabled = active;
            button.Label.renderer.enabled = active;
            button.Icon.renderer.enabled = active;
            button.Shadow.renderer.enabled = active;
        }
        Logo.renderer.enabled = active;

        // The shown or hidden event fires on every call, even when the visibility does not change.
        if (active) { events_manager.FireIngameMenuShown(); }
        else { events_manager.FireInGameMenuHidden(); }
    }

    void _HandleGamepadNav(UINavDirection dir)
    {
        if (!IsAllowedToUpdateHover()) { return; }

        // With nothing hovered the sorter picks a first button for the direction; otherwise it
        // steps from the current one. Disabled buttons are filtered out first, and a null result
        // keeps the current hover.
        MenuButton newHover = currentHover == null ? GetFirstObject(dir) : GetNextObject(dir);
        SetCurrentHover(newHover ?? currentHover);
    }


    // Update is called once per frame
    void Update()
    {
        if (!IsAllowedToUpdateHover()) { return; }

        // Mouse hover is skipped in gamepad mode, so a resting cursor cannot steal the hover that
        // the stick has set.
        if (input_manager.PreferredControlMode != DMInputControlMode.GamePad)
        {
            Update_CheckMouseHoverChange();
        }

        if (currentHover != null)
        {
            // A left click or either Fire button presses whatever is hovered, so a click anywhere
            // counts once a button is hovered.
            if (
                Input.GetMouseButtonDown(0) ||
                cInput.GetButtonDown("Fire1") ||
                cInput.GetButtonDown("Fire2")
            )
            {
                currentHover.OnPressed();
            }
        }
    }

    bool IsAllowedToUpdateHover()
    {
        return
            isActive &&
            Controller.State == MenusMovementController.MenusState.AtMenu;
    }

    void Update_CheckMouseHoverChange()
    {
        // A raycast limited to the Menu layer, out to the camera's far clip plane. Hitting a
        // disabled button ends the search with no hover, and hitting nothing also clears the
        // hover.
        Ray ray = MenuCamera.ScreenPointToRay(Mouse.GetMousePosition());
        MenuButton newHover = null;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, MenuCamera.farClipPlane, layerMask))
        {
            foreach (MenuButton button in Buttons)
            {
                if (hit.collider.gameObject == button.gameObject)
                {
                    if (!IsButtonDisabled(button))
                    {
                        newHover = button;
                    }
                    break;
                }
            }
        }

        SetCurrentHover(newHover);
    }

    void SetCurrentHover(MenuButton newHover)
    {
        // On a change, the old button gets default colours and the new one hover colours, and
        // Mouse is told whether the pointer is over something clickable.
        if (newHover != currentHover)
        {
            if (currentHover != null)
            {
                OnEndHoverButton(currentHover);
            }
            if (newHover != null)
            {
                OnStartHoverButton(newHover);
            }

            Mouse.SetMouseInHotArea(newHover != null);

            currentHover = newHover;
        }
    }

    void OnPlayerPressedEscape()
    {
        // Escape only affects the in-game menu. It toggles when no UI panel is open and none
        // closed this frame, or when this menu is already open. Opening works from any state, but
        // closing only while resting AtMenu, not mid-slide or inside a sub-screen.
        if (
            MType == MenuType.IngameMenu &&
            (!UIManager.IsAnyPanelOpen() && !UIManager.WasPanelClosedThisFrame() || IsOpen())
        )
        {
            if (!isActive || Controller.State == MenusMovementController.MenusState.AtMenu)
            {
                EnableMenu(!isActive);
            }
        }
    }

    private void OnStartHoverButton(MenuButton button)
    {
        button.SetColors(ButtonHoverColors);
    }

    private void OnEndHoverButton(MenuButton button)
    {
        button.SetColors(ButtonDefaultColors);
    }

    private  bool IsButtonDisabled(MenuButton button)
    {
        // Only Continue, LoadGame and SaveGame can ever be disabled; every other type counts as
        // enabled.
        switch (button.BType)
        {
            case MenuButton.ButtonType.Continue:
                if (!continueEnabled) { return true; }
                break;
            case MenuButton.ButtonType.LoadGame:
                if (!loadEnabled) { return true; }
                break;
            case MenuButton.ButtonType.SaveGame:
                if (!saveEnabled) { return true; }
                break;
        }
        return false;
    }

    public void DisableSaveButton()
    {
        // Recolouring here keeps the visible state in line with the flag, which hover and
        // navigation read.
        saveEnabled = false;
        foreach (MenuButton button in Buttons)
        {
            if (button.BType == MenuButton.ButtonType.SaveGame)
            {
                button.SetColors(ButtonDisabledColors);
            }
        }
    }

    public void EnableSaveButton()
    {
        saveEnabled = true;

        foreach (MenuButton button in Buttons)
        {
            if (button.BType == MenuButton.ButtonType.SaveGame)
            {
                button.SetColors(ButtonDefaultColors);
            }
        }
    }

    private MenuButton GetFirstObject(UINavDirection dir)
    {
        // Disabled buttons are removed before ordering, so stick navigation skips them.
        var filteredButtons = Buttons.Where(x => !IsButtonDisabled(x)).ToList();
        return utils.Sorters.GetFirstObject(dir, filteredButtons);
    }

    private MenuButton GetNextObject(UINavDirection dir)
    {
        var filteredButtons = Buttons.Where(x => !IsButtonDisabled(x)).ToList();
        return utils.Sorters.GetNextObjectUI(dir, filteredButtons, currentHover, true);
    }

    public static bool IsMenuOpen()
    {
        // Returns false when no menu exists instead of throwing.
        return Instance != null && Instance.IsOpen();
    }
}
