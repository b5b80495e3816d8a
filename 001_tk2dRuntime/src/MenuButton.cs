using System.Collections;
using UnityEngine;

/// <summary>
/// One button of the main or in-game menu; MenuController places it, colours it and calls OnPressed.
/// The background sprite is on the button itself.
/// </summary>
public class MenuButton : MonoBehaviour
{
    public enum ButtonType
    {
        NewGame,
        Continue,
        LoadGame,
        SaveGame,
        Options,
        Quit
    }

    public ButtonType BType;

    public tk2dSprite Icon;
    public tk2dTextMesh Label;
    public tk2dSprite Shadow;

    [HideInInspector]
    public MenuController MenuController;

    public void SetColors(MenuController.ButtonColorSet colors)
    {
        GetComponent<tk2dBaseSprite>().color = colors.Background;
        Icon.color = colors.Icon;
        Label.color = colors.Text;
        Label.Commit();
    }

    /// <summary>
    /// In the in-game menu Continue returns to the game and Quit goes back to the main menu; in the
    /// main menu they load the latest save and leave the program.
    /// </summary>
    public void OnPressed()
    {
        MenusMovementController menus = MenuController.Controller;
        bool ingame = MenuController.MType == MenuController.MenuType.IngameMenu;
        switch (BType)
        {
            case ButtonType.NewGame:
                menus.SwitchTo(MenusMovementController.MenusState.StartingGame);
                StartCoroutine(AfterMove(StartNewGame));
                break;
            case ButtonType.Continue:
                if (ingame)
                {
                    MenuController.EnableMenu(false);
                }
                else
                {
                    menus.SwitchTo(MenusMovementController.MenusState.ContinueGame);
                    StartCoroutine(AfterMove(scr_LoadSaveManager.LoadLatestSave));
                }
                break;
            case ButtonType.LoadGame:
                menus.SavedGamesList.Mode = SaveLoadMode.Load;
                menus.SwitchTo(MenusMovementController.MenusState.LoadSave);
                break;
            case ButtonType.SaveGame:
                menus.SavedGamesList.Mode = SaveLoadMode.Save;
                menus.SwitchTo(MenusMovementController.MenusState.LoadSave);
                break;
            case ButtonType.Options:
                menus.SwitchTo(MenusMovementController.MenusState.AtOptions);
                break;
            case ButtonType.Quit:
                if (ingame)
                {
                    events_manager.justLoadThisLevel(DMConstants.Scenes.MainMenu);
                }
                else
                {
                    menus.SwitchTo(MenusMovementController.MenusState.Exiting);
                    StartCoroutine(AfterMove(Application.Quit));
                }
                break;
        }
    }

    /// <summary>
    /// The very first new game goes through the brightness calibration, which then loads the
    /// training level itself.
    /// </summary>
    void StartNewGame()
    {
        WorldState.Instance.Clear();
        // A new game counts its play time from now.
        scr_LevelManager.GameStartTime = System.DateTime.UtcNow;
        scr_LevelManager.SavedGameTimePlayed = System.TimeSpan.Zero;
        if (IWPrefs.GetBool(DMConstants.FirstNewGame, true))
        {
            MenuController.Controller.SwitchTo(MenusMovementController.MenusState.AtFirstBrightnessCalibration);
        }
        else
        {
            events_manager.justLoadThisLevel(DMConstants.Scenes.Training);
        }
    }

    /// <summary>
    /// Waits frame by frame, so a paused timeScale does not hold it, until the menu slide ends.
    /// </summary>
    IEnumerator AfterMove(System.Action then)
    {
        while (MenuController.Controller.State == MenusMovementController.MenusState.Moving)
        {
            yield return null;
        }
        then();
    }
}
