/*
 * Tracks the states of the menu Escape and Enter buttons from the input actions. Handlers are
 * subscribed in Start and removed in OnDestroy. Escape also notifies listeners with its pressed
 * state and with separate down and up events.
 */
using UnityEngine.InputSystem;

public class MenuInputManager : AbstractSingletonInputManager<MenuInputManager>
{
    #region public definitions

    public bool escape;
    public bool enter;

    public KeyPressEvent OnEscapePressed;
    public KeyDownEvent OnEscapeDown;
    public KeyUpEvent OnEscapeUp;

    #endregion

    #region unity lifecycle methods

    private void Start()
    {
        this.inputActions.Menu.Escape.performed += OnEscapePerformed;
        this.inputActions.Menu.Enter.performed += OnEnterPerformed;
    }

    private void OnDestroy()
    {
        this.inputActions.Menu.Escape.performed -= OnEscapePerformed;
        this.inputActions.Menu.Enter.performed -= OnEnterPerformed;
    }

    #endregion

    #region class related methods

    void OnEscapePerformed(InputAction.CallbackContext obj)
    {
        // Only performed callbacks are subscribed, so OnEscapeUp fires only when a performed
        // callback reads the button as released.
        this.escape = obj.ReadValueAsButton();

        OnEscapePressed?.Invoke(this.escape);
        if(escape)
        {
            OnEscapeDown?.Invoke();
        } else
        {
            OnEscapeUp?.Invoke();
        }
    }

    void OnEnterPerformed(InputAction.CallbackContext obj)
    {
        this.enter = obj.ReadValueAsButton();
    }


    #endregion
}
