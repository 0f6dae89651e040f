/*
 * Contract for a menu screen that processes the menu stack and is told on entering and leaving.
 */
using UnityEngine;

public interface IScreen
{
    void Process(MenuStack stack);
    void OnEnter();
    void OnExit();
}
