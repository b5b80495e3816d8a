using UnityEngine;
using System.Linq;

/// <summary>
/// Back button for the options screen. Clicking it, or pressing Escape while the menu is at the
/// options state, returns to the main menu and saves preferences. Nothing happens while
/// OptionsController.CanGoBack is false. The Escape handler is subscribed only while the object is
/// enabled.
/// </summary>
public class OptionBackButton : OptionObject
{
    void OnEnable()
    {
        events_manager.PlayerPressedEscape += OnPlayerPressedEscape;
    }

    void OnDisable()
    {
        events_manager.PlayerPressedEscape -= OnPlayerPressedEscape;
    }

    public override void OnClick(float xpos)
    {
        if (!OptionsController.CanGoBack())
        {
            return;
        }

        MenusMovementController menu = GetController();

        // Leaving from the Credits tab first activates the Controls tab. Single throws unless
        // exactly one Controls tab exists under the menu.
        if (OptionTab.ActiveTab.TabType == OptionTab.OptionTabType.Credits)
        {
            OptionTab[] tabs = menu.GetComponentsInChildren<OptionTab>();
            tabs.Single(x => x.TabType == OptionTab.OptionTabType.Controls).OnClick(0);
        }

        menu.SwitchTo(MenusMovementController.MenusState.AtMenu);
        IWPrefs.Save();
    }

    void OnPlayerPressedEscape()
    {
        if (GetController().State == MenusMovementController.MenusState.AtOptions)
        {
        	OnClick(0);
        }
    }
}
