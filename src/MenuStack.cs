/*
 * Keeps the active menu plus a history of earlier ones: SetMenu replaces the active menu and
 * discards the history, PushMenu saves the current menu before showing another, and PopMenu
 * restores the most recently saved menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuStack
{
    MenuLayout activeMenu = null;

    List<MenuLayout> menuStack = new List<MenuLayout>();

    public MenuStack()
    {
    }

    public void SetMenu(MenuLayout menu)
    {
        menuStack.Clear();
        activeMenu = menu;
        activeMenu.GetOwner().OnEnter();
    }

    public MenuLayout GetMenu()
    {
        return activeMenu;
    }

    public void PushMenu(MenuLayout menu)
    {
        menuStack.Add(activeMenu);
        activeMenu = menu;
        activeMenu.GetOwner().OnEnter();
    }

    public void PopMenu()
    {
        int count = menuStack.Count;
        // Popping with an empty history leaves the active menu unchanged.
        if (count > 0)
        {
            activeMenu = menuStack[count - 1];
            menuStack.RemoveAt(count - 1);
        }
    }

}
