/*
 * Turns the player input action callbacks into public state fields and events: primary and
 * secondary click, pointer position and delta, and vertical zoom. Handlers are attached in Start
 * and detached in OnDestroy. The state fields and the pressed-state events update on every press
 * and release. Down, up, screen-click and zoom events fire only while broadcastInputEvents is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerInputManager : AbstractSingletonInputManager<PlayerInputManager>
{
    #region public definitions

    /// <summary>
    /// Last value from the PointerPosition performed callback.
    /// </summary>
    public Vector2 screenPosition;
    public Vector2 pointerPosition;
    /// <summary>
    /// Holds the last performed delta and is not reset between callbacks.
    /// </summary>
    public Vector2 pointerDelta;
    public float zoom;
    public bool click, clickSecondary;

    public KeyPressEvent OnClickPress;
    public KeyDownEvent OnClickDown;
    public KeyUpEvent OnClickUp;
    public ScreenPositionEvent OnScreenClicked;

    public KeyPressEvent OnClickSecondaryPress;
    public KeyDownEvent OnClickSecondaryDown;
    public KeyUpEvent OnClickSecondaryUp;

    public ScreenZoomEvent OnZoomed;

    #endregion

    #region unity lifecycle methods

    void Start()
    {
        // Uses started and canceled so the handlers see both the press and the release of the
        // button.
        this.inputActions.Player.Click.started += OnClickedDown;
        this.inputActions.Player.Click.canceled += OnClickedUp;

        this.inputActions.Player.ClickSecondary.started += OnClickedSecondaryDown;
        this.inputActions.Player.ClickSecondary.canceled += OnClickedSecondaryUp;

        this.inputActions.Player.PointerPosition.performed += OnPointerPosition;
        this.inputActions.Player.PointerDelta.performed += OnPointerDelta;

        this.inputActions.Player.Zoom.performed += OnZoom;
        // A canceled zoom reports zero, so zoom returns to rest when scrolling stops.
        this.inputActions.Player.Zoom.canceled += OnZoomEnd;
    }

    private void OnDestroy()
    {
        this.inputActions.Player.Click.started -= OnClickedDown;
        this.inputActions.Player.Click.canceled -= OnClickedUp;

        this.inputActions.Player.ClickSecondary.started -= OnClickedSecondaryDown;
        this.inputActions.Player.ClickSecondary.canceled -= OnClickedSecondaryUp;

        this.inputActions.Player.PointerPosition.performed -= OnPointerPosition;
        this.inputActions.Player.PointerDelta.performed -= OnPointerDelta;

        this.inputActions.Player.Zoom.performed -= OnZoom;
        this.inputActions.Player.Zoom.canceled -= OnZoomEnd;
    }

    #endregion

    #region input action event callbacks

    void OnClickedSecondaryUp(InputAction.CallbackContext obj)
    {
        handleSecondaryClick(false);
    }

    void OnClickedSecondaryDown(InputAction.CallbackContext obj)
    {
        handleSecondaryClick(true);
    }

    void OnClickedUp(InputAction.CallbackContext obj)
    {
        handleClick(false);
    }

    void OnClickedDown(InputAction.CallbackContext obj)
    {
        handleClick(true);
    }

    void OnZoomEnd(InputAction.CallbackContext obj)
    {
        handleZoom(Vector2.zero);
    }

    void OnZoom(InputAction.CallbackContext obj)
    {
        handleZoom(obj.ReadValue<Vector2>());
    }

    void OnPointerPosition(InputAction.CallbackContext ctx)
    {
        this.screenPosition = ctx.ReadValue<Vector2>();
    }

    void OnPointerDelta(InputAction.CallbackContext ctx)
    {
        this.pointerDelta = ctx.ReadValue<Vector2>();
    }

    #endregion

    #region class related methods

    private void handleClick(bool isPressed)
    {
        this.click = isPressed;

        // Fires on every press and release, even with broadcasting turned off.
        OnClickPress?.Invoke(isPressed);
        if(this.broadcastInputEvents)
        {
            if(isPressed)
            {
                // Reads the pointer position straight from the action instead of using the stored
                // screenPosition.
                this.OnScreenClicked?.Invoke(this.inputActions.Player.PointerPosition.ReadValue<Vector2>());
                this.OnClickDown?.Invoke();
            } else
            {
                this.OnClickUp?.Invoke();
            }
        }
    }

    private void handleSecondaryClick(bool isPressed)
    {
        this.clickSecondary = isPressed;

        OnClickSecondaryPress?.Invoke(isPressed);
        if(this.broadcastInputEvents)
        {
            if(isPressed)
            {
                this.OnClickSecondaryDown?.Invoke();
            } else
            {
                this.OnClickSecondaryUp?.Invoke();
            }
        }
    }

    private void handleZoom(Vector2 zoomValue)
    {
        // Keeps only the y axis; a zoom vector of (0, 1) gives a zoom of 1.
        this.zoom = zoomValue.y;

        if (this.broadcastInputEvents)
        {
            this.OnZoomed?.Invoke(this.zoom);
        }
    }

    #endregion
}
