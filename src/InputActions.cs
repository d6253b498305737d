/*
 * Builds every action in code. The constructor creates the three nested map objects, and each
 * map's constructor calls Add, which appends the new action to the shared _actions list and
 * returns it for a readonly field. Enable and Disable then walk that list in creation order, Menu
 * first, so they switch only actions made through Add. Each action gets exactly one binding path,
 * with no composites or alternatives.
 */
using System.Collections.Generic;
using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions in the plain form of the class Unity generates from an input asset:
/// the Menu, Player and Touch maps with their bindings. Enable and Disable switch all of them.
/// </summary>
public class InputActions
{
    /// <summary>
    /// Filled only during construction, through Add; nothing removes entries.
    /// </summary>
    private readonly List<InputAction> _actions = new List<InputAction>();

    public readonly MenuActions Menu;
    public readonly PlayerActions Player;
    public readonly TouchActions Touch;

    public InputActions()
    {
        // The order here sets the list order, and each map's constructor needs this instance to
        // reach the private Add.
        Menu = new MenuActions(this);
        Player = new PlayerActions(this);
        Touch = new TouchActions(this);
    }

    public void Enable()
    {
        _actions.ForEach(action => action.Enable());
    }

    public void Disable()
    {
        _actions.ForEach(action => action.Disable());
    }

    /// <summary>
    /// Private, yet the nested map classes can call it, since nested types see their enclosing
    /// type's private members.
    /// </summary>
    private InputAction Add(string name, InputActionType type, string binding)
    {
        var action = new InputAction(name, type, binding);
        _actions.Add(action);
        return action;
    }

    public class MenuActions
    {
        public readonly InputAction Escape, Enter;

        public MenuActions(InputActions actions)
        {
            Escape = actions.Add("Escape", InputActionType.Button, "<Keyboard>/escape");
            Enter = actions.Add("Enter", InputActionType.Button, "<Keyboard>/enter");
        }
    }

    public class PlayerActions
    {
        public readonly InputAction Click, ClickSecondary, PointerPosition, PointerDelta, Zoom;

        public PlayerActions(InputActions actions)
        {
            Click = actions.Add("Click", InputActionType.Button, "<Mouse>/leftButton");
            ClickSecondary = actions.Add("ClickSecondary", InputActionType.Button, "<Mouse>/rightButton");
            // Value type, so it reports a continuously changing reading rather than a press and
            // release.
            PointerPosition = actions.Add("PointerPosition", InputActionType.Value, "<Mouse>/position");
            PointerDelta = actions.Add("PointerDelta", InputActionType.Value, "<Mouse>/delta");
            Zoom = actions.Add("Zoom", InputActionType.Value, "<Mouse>/scroll");
        }
    }

    public class TouchActions
    {
        public readonly InputAction Touch, SecondaryTouch, TouchPosition, SecondaryTouchPosition;

        public TouchActions(InputActions actions)
        {
            Touch = actions.Add("Touch", InputActionType.Button, "<Touchscreen>/primaryTouch/press");
            SecondaryTouch = actions.Add("SecondaryTouch", InputActionType.Button, "<Touchscreen>/touch1/press");
            TouchPosition = actions.Add("TouchPosition", InputActionType.Value, "<Touchscreen>/primaryTouch/position");
            SecondaryTouchPosition = actions.Add("SecondaryTouchPosition", InputActionType.Value, "<Touchscreen>/touch1/position");
        }
    }
}
