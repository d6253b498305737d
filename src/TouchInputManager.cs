/*
 * Interprets touch input actions as gestures. A short tap fires OnScreenTouched. When the
 * extended-functions flag is set, it also detects hold-and-drag, diagonal swipes and two-finger
 * pinch. StartTouch records the start time and position. EndTouch stops the detection coroutines,
 * records the end values, then chooses between release, tap or swipe. EndBothTouches resets the
 * hold and pinch-only flags once neither finger is down. The touch flags update even when
 * broadcastInputEvents is off, but gestures are not reported then.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class TouchInputManager : AbstractSingletonInputManager<TouchInputManager>
{
    #region public definitions

    public delegate void SwipeEvent();

    public ScreenPositionEvent OnScreenTouched;
    public KeyDownEvent OnTouchHold;
    public KeyUpEvent OnTouchReleased;

    public SwipeEvent OnSwipedLeft, OnSwipedRight, OnSwipedUp, OnSwipedDown;
    public ScreenZoomEvent OnPinched;

    /// <summary>
    /// Gates the secondary-touch subscription, drag detection and swipe detection. Start and
    /// OnDestroy both read it, so the same handlers are added and removed as long as it does not
    /// change between them.
    /// </summary>
    private bool _EXTENDED_TOUCH_FUNCTIONS = false;

    public Vector2 touchDelta;

    #endregion

    #region private definitions

    /// <summary>
    /// Longest time in seconds between start and end for a touch to count as a tap.
    /// </summary>
    float _maximumTouchDelay = 0.3f;
    /// <summary>
    /// Seconds a touch must stay down before it counts as a hold.
    /// </summary>
    float _dragDelay = 0.8f;
    float _dragStrength = 25f;

    /// <summary>
    /// Compared with the distance between the start and end TouchPosition readings.
    /// </summary>
    float _minimumSwipeDistance = 0.2f;
    float _maximumSwipeTime = 0.8f;
    /// <summary>
    /// Compared with dot products against unnormalised diagonals of length about 1.414. A swipe
    /// therefore counts when it lies within roughly 50 degrees of a diagonal.
    /// </summary>
    float _swipeDirectionThreshold = 0.9f;

    bool _isPrimaryTouched, _isSecondaryTouched;
    /// <summary>
    /// Set when a second finger lands. While set, ending the primary touch gives no tap or swipe,
    /// until both fingers have lifted.
    /// </summary>
    bool _onlyPinchDetection;
    /// <summary>
    /// Set by drag detection once the hold delay passes. The release then fires OnTouchReleased
    /// instead of a tap or swipe.
    /// </summary>
    bool _touchWasHold;

    Vector2 _touchStartPosition;
    float _touchStartTime;
    Vector2 _touchEndPosition;
    float _touchEndTime;

    Coroutine _zoomDetectionRoutine, _dragDetectionRoutine;

    #endregion

    #region unity lifecycle methods

    void Start()
    {
        this.inputActions.Touch.Touch.started += StartTouch;
        this.inputActions.Touch.Touch.canceled += EndTouch;

        if (this._EXTENDED_TOUCH_FUNCTIONS)
        {
            this.inputActions.Touch.SecondaryTouch.started += StartSecondaryTouch;
            this.inputActions.Touch.SecondaryTouch.canceled += EndSecondaryTouch;
        }

    }

    void OnDestroy()
    {
        this.inputActions.Touch.Touch.started -= StartTouch;
        this.inputActions.Touch.Touch.canceled -= EndTouch;

        if (this._EXTENDED_TOUCH_FUNCTIONS)
        {
            this.inputActions.Touch.SecondaryTouch.started -= StartSecondaryTouch;
            this.inputActions.Touch.SecondaryTouch.canceled -= EndSecondaryTouch;
        }

        StopAllCoroutines();
    }

    #endregion

    #region touch handling

    void StartTouch(InputAction.CallbackContext ctx)
    {
        _isPrimaryTouched = true;
        // The touched flag is set before the broadcast check so the pinch and end logic stay
        // consistent while events are muted.
        if (!broadcastInputEvents) return;

        // startTime here and time in EndTouch are both input-system timestamps, so their
        // difference is the touch duration.
        _touchStartTime = (float)ctx.startTime;
        _touchStartPosition = inputActions.Touch.TouchPosition.ReadValue<Vector2>();

        if (this._EXTENDED_TOUCH_FUNCTIONS)
        {
            _dragDetectionRoutine = StartCoroutine(DragDetection());
        }
    }

    void StartSecondaryTouch(InputAction.CallbackContext obj)
    {
        _isSecondaryTouched = true;
        this._onlyPinchDetection = true;

        if (!broadcastInputEvents) return;

        _zoomDetectionRoutine = StartCoroutine(ZoomDetection());
    }

    void EndTouch(InputAction.CallbackContext ctx)
    {
        // Coroutines stop first so that a drag routine cannot mark a hold after the finger has
        // lifted.
        CancelCoroutines();
        _isPrimaryTouched = false;

        _touchEndTime = (float)ctx.time;
        _touchEndPosition = inputActions.Touch.TouchPosition.ReadValue<Vector2>();

        if (!broadcastInputEvents) return;

        // Two-finger gestures end without producing a tap or swipe.
        if (this._isSecondaryTouched || this._onlyPinchDetection)
        {
            EndBothTouches();
            return;
        }

        if (this._touchWasHold)
        {
            this.OnTouchReleased?.Invoke();
        } else if (!ClickDetection())
        {
            if (this._EXTENDED_TOUCH_FUNCTIONS) {
                SwipeDetection();
            }
        }

        EndBothTouches();
    }

    void EndSecondaryTouch(InputAction.CallbackContext obj)
    {
        CancelCoroutines();
        _isSecondaryTouched = false;

        EndBothTouches();
    }

    void EndBothTouches()
    {
        if(!_isSecondaryTouched && !_isPrimaryTouched)
        {
            this._onlyPinchDetection = false;
            this._touchWasHold = false;
        }
    }

    #endregion

    #region gesture detection


    bool ClickDetection()
    {
        if (_isSecondaryTouched || _touchWasHold)
        {
            return false;
        }

        // For example, a start of 1.0 and an end of 1.25 gives 0.25, which is within 0.3, so a tap
        // is reported at the end position.
        if(_touchEndTime - _touchStartTime <= _maximumTouchDelay)
        {
            OnScreenTouched?.Invoke(_touchEndPosition);
            return true;
        }
        return false;
    }

    IEnumerator DragDetection()
    {
        // If no second finger is down after the delay, the touch becomes a hold. The loop then
        // updates touchDelta every frame until EndTouch stops the routine.
        yield return new WaitForSeconds(_dragDelay);

        if (!this._isSecondaryTouched)
        {
            this._touchWasHold = true;
            this.OnTouchHold?.Invoke();
        }

        Vector2 previousPosition = inputActions.Touch.TouchPosition.ReadValue<Vector2>();
        while (true)
        {
            Vector2 currentPosition = inputActions.Touch.TouchPosition.ReadValue<Vector2>();
            // previousPosition is never updated in the loop, so the delta points from the current
            // position back to where the hold began, with length 25. No movement gives a zero
            // vector.
            this.touchDelta = (previousPosition - currentPosition).normalized * this._dragStrength;
            yield return null;
        }
    }

    bool SwipeDetection()
    {
        if (_isSecondaryTouched || _touchWasHold)
        {
            return false;
        }

        float inputTime = _touchEndTime - _touchStartTime;
        float distance = Vector2.Distance(_touchStartPosition, _touchEndPosition);

        if(inputTime <= _maximumSwipeTime && distance >= _minimumSwipeDistance)
        {
            Debug.DrawLine(toCoords(_touchStartPosition), toCoords(_touchEndPosition), Color.red);

            Vector3 direction = _touchEndPosition - _touchStartPosition;
            Vector2 direction2D = new Vector2(direction.x, direction.y).normalized;
            // forward points toward smaller x and larger y, and right toward larger x and smaller
            // y. For example, a swipe from (100,100) to (50,150) normalises to about
            // (-0.707,0.707), whose dot with forward is about 1.414, which exceeds 0.9 and fires
            // OnSwipedLeft.
            Vector2 forward = new Vector2(-1, 1);
            Vector2 right = new Vector2(1, -1);

            if (Vector2.Dot(forward, direction2D) > this._swipeDirectionThreshold)
            {
                OnSwipedLeft?.Invoke();
                return true;
            }
            else if (Vector2.Dot(right, direction2D) > this._swipeDirectionThreshold)
            {
                OnSwipedRight?.Invoke();
                return true;
            }
        }
        return false;
    }

    IEnumerator ZoomDetection()
    {
        float previousDistance = 0.0f;
        while(this._isPrimaryTouched && this._isSecondaryTouched)
        {
            Vector2 primaryTouch = inputActions.Touch.TouchPosition.ReadValue<Vector2>();
            Vector2 secondaryTouch = inputActions.Touch.SecondaryTouchPosition.ReadValue<Vector2>();

            float zoomValue = 0.0f;
            float distance = Vector2.Distance(primaryTouch, secondaryTouch);

            // The first frame only sets the baseline distance and reports zero.
            if (previousDistance != 0f) { 
                // The step is fixed whatever the distance moved: fingers spreading apart give
                // -0.25 per frame and closing give 0.25.
                if (distance > previousDistance)
                {
                    // pinch out zoom
                    zoomValue = -0.25f;
                } else if (distance < previousDistance)
                {
                    // pinch in zoom
                    zoomValue = 0.25f;
                }
            }
            // Fires every frame while both fingers are down, including zero when the distance is
            // unchanged.
            this.OnPinched?.Invoke(zoomValue);
            previousDistance = distance;
            yield return null;
        }
    }

    /// <summary>
    /// Handles are set to null after stopping, so a later cancel does not stop routines that have
    /// already ended.
    /// </summary>
    void CancelCoroutines()
    {
        if (_zoomDetectionRoutine != null)
        {
            StopCoroutine(_zoomDetectionRoutine);
            _zoomDetectionRoutine = null;
        }
        if (this._dragDetectionRoutine != null)
        {
            StopCoroutine(this._dragDetectionRoutine);
            this._dragDetectionRoutine = null;
        }
    }

    #endregion

    #region transformation to 3d coords

    /// <summary>
    /// Casts a ray from the camera through the screen point and returns the hit point, or
    /// Vector3.zero when nothing is hit. It is used for the swipe debug line.
    /// </summary>
    Vector3 toCoords(Vector3 input)
    {
        Ray ray = RenriMexUtils.getCamera().ScreenPointToRay(input);

        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            return hit.point;
        }
        return Vector3.zero;
    }

    #endregion
}
