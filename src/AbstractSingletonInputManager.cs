/*
 * Base for singleton input managers: it owns an InputActions instance, enables it only while the
 * component is enabled, and clears broadcastInputEvents while the game is paused. The delegate
 * types are the signatures for subclasses' input events.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.EventSystems;



public abstract class AbstractSingletonInputManager<T> : Singleton<T> where T : Component
{
    public delegate void InputAxisEvent(Vector2 inputValue);
    public delegate void KeyDownEvent();
    public delegate void KeyUpEvent();
    public delegate void KeyPressEvent(bool isPressed);
    public delegate void ScreenPositionEvent(Vector3 screenPosition);
    public delegate void ScreenZoomEvent(float zoom);

    protected InputActions inputActions;
    /// <summary>
    /// Subclasses should check this before raising events; OnGamePaused sets it false whenever a
    /// pause is reported.
    /// </summary>
    protected bool broadcastInputEvents = true;

    //Unity methods

    public void Awake()
    {
        inputActions = new InputActions();
    }
    protected void OnEnable()
    {
        EventManager.AddListener<GamePausedEvent>(OnGamePaused);
        inputActions.Enable();
    }
    protected void OnDisable()
    {
        EventManager.RemoveListener<GamePausedEvent>(OnGamePaused);
        inputActions.Disable();
    }

    //Own methods

    private void OnGamePaused(GamePausedEvent evt)
    {
        broadcastInputEvents = !evt.IsPaused;
    }
}
