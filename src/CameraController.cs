/*
 * Drives a Cinemachine virtual camera's yaw and orthographic zoom from mouse and touch input.
 * Start caches the default zoom and pitch and subscribes to pause events and to the input
 * singletons' events, and OnDestroy removes the same handlers. The input handlers only set flags
 * and the zoom value, and LateUpdate reads them each frame to apply manual rotation, step any
 * auto-rotation toward a target yaw, and apply zoom. Releasing a rotate gesture or swiping starts
 * an auto-rotation that snaps the yaw to a multiple of lockAngleY. While paused, these per-frame
 * rotation and zoom updates are skipped.
 */
using Cinemachine;
using System;
using UnityEngine;

[RequireComponent(typeof(CinemachineVirtualCamera))]
public class CameraController : MonoBehaviour
{
    [SerializeField]
    private CinemachineVirtualCamera virtualCamera;

    private bool isCameraControlEnabled = true;
    /// <summary>
    /// Input handlers set these flags and LateUpdate reads them. A mouse drag takes priority over a
    /// touch drag when both are active.
    /// </summary>
    private bool isManuallyRotatingClick, isManuallyRotatingTouch, isManuallyZooming, isAutoRotating;
    /// <summary>
    /// This is the yaw when the current auto-rotation started. Comparing it with cameraTargetAngle
    /// gives the turn direction.
    /// </summary>
    private float cameraPreviousAngle;
    /// <summary>
    /// The target starts at 45, and AutoRotateTo starts a turn when its snapped angle differs from
    /// this target or from the current yaw.
    /// </summary>
    private float cameraTargetAngle = 45f;
    /// <summary>
    /// This holds the last zoom delta. It is applied every frame until a zero value arrives.
    /// </summary>
    private float currentZoomValue;

    public float manualZoomSpeed = 1f;
    public float autoZoomSpeed = 1f;
    public float minimumZoomLevel = 5f;
    /// <summary>
    /// This is the lower clamp bound of the orthographic size, and minimumZoomLevel is the upper
    /// one. A smaller size shows a closer view.
    /// </summary>
    public float maximimumZoomLevel = 1f;
    public float manualRotationSpeed = 2f;
    public float autoRotationSpeed = 10f;

    private float defaultZoom;
    private float defaultAngleX;

    /// <summary>
    /// This is the snap step in degrees for swipes and for releases of a drag.
    /// </summary>
    private float lockAngleY = 45f;

    private void Start()
    {
        // This replaces any serialized reference. RequireComponent ensures the component exists.
        virtualCamera = GetComponent<CinemachineVirtualCamera>();
        defaultZoom = virtualCamera.m_Lens.OrthographicSize;
        // Every yaw assignment below rewrites the pitch with this cached value and sets roll to
        // zero.
        defaultAngleX = transform.eulerAngles.x;

        // listen for events
        EventManager.AddListener<GamePausedEvent>(OnGamePaused);

        // IMPORTANT: singletons MUST be present on the start of the application
        PlayerInputManager.Instance.OnClickSecondaryDown += OnSecondaryClickDown;
        PlayerInputManager.Instance.OnClickSecondaryUp += OnSecondaryClickUp;
        PlayerInputManager.Instance.OnZoomed += OnZoomed;

        TouchInputManager.Instance.OnPinched += OnZoomed;
        TouchInputManager.Instance.OnSwipedLeft += RotateLeft;
        TouchInputManager.Instance.OnSwipedRight += RotateRight;
        TouchInputManager.Instance.OnTouchHold += OnTouchHold;
        TouchInputManager.Instance.OnTouchReleased += OnTouchReleased;
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener<GamePausedEvent>(OnGamePaused);

        // IMPORTANT: singletons MUST be present on the start of the application
        PlayerInputManager.Instance.OnClickSecondaryDown -= OnSecondaryClickDown;
        PlayerInputManager.Instance.OnClickSecondaryUp -= OnSecondaryClickUp;
        PlayerInputManager.Instance.OnZoomed -= OnZoomed;

        TouchInputManager.Instance.OnPinched -= OnZoomed;

        TouchInputManager.Instance.OnSwipedLeft -= RotateLeft;
        TouchInputManager.Instance.OnSwipedRight -= RotateRight;

        TouchInputManager.Instance.OnTouchHold -= OnTouchHold;
        TouchInputManager.Instance.OnTouchReleased -= OnTouchReleased;
    }

    private void OnGamePaused(GamePausedEvent evt)
    {
        isCameraControlEnabled = !evt.IsPaused;
    }

    private void OnSecondaryClickDown()
    {
        isManuallyRotatingClick = true;
    }

    private void OnSecondaryClickUp()
    {
        isManuallyRotatingClick = false;
        // Releasing the drag snaps the yaw to the nearest multiple of lockAngleY.
        ResetCameraAngle();
    }

    private void OnTouchHold()
    {
        isManuallyRotatingTouch = true;
    }

    private void OnTouchReleased()
    {
        isManuallyRotatingTouch = false;
        ResetCameraAngle();
    }

    private void OnZoomed(float zoomValue)
    {
        // Any nonzero value keeps the zoom changing each frame. Zero stops it.
        isManuallyZooming = zoomValue != 0f;
        currentZoomValue = zoomValue;
    }

    private void LateUpdate()
    {
        AdjustCameraAngle();
        AdjustCameraZoom();
    }

    private void AdjustCameraZoom()
    {
        if (isCameraControlEnabled && isManuallyZooming)
        {
            // The change is per frame, not scaled by deltaTime. For example, a size of 3 with a
            // value of 0.1 and a speed of 1 becomes 3.1 on the next frame, then is clamped.
            setZoom(virtualCamera.m_Lens.OrthographicSize + (currentZoomValue * manualZoomSpeed));
        }
    }

    private void AdjustCameraAngle()
    {
        if (isCameraControlEnabled)
        {
            if (isManuallyRotatingClick)
            {
                // The yaw turns around the local y axis by the horizontal pointer delta times the
                // speed, scaled by frame time.
                transform.Rotate(
                    0f,
                    PlayerInputManager.Instance.pointerDelta.x * manualRotationSpeed * Time.deltaTime,
                    0f
                );
            }
            else if (isManuallyRotatingTouch)
            {
                Debug.Log("drag to move camera. " + TouchInputManager.Instance.touchDelta.x);

                transform.Rotate(
                   0f,
                   TouchInputManager.Instance.touchDelta.x * manualRotationSpeed * Time.deltaTime,
                   0f
               );
            }

            if (isAutoRotating)
            {
                // The turn continues until the yaw exactly equals the target.
                if (transform.eulerAngles.y != cameraTargetAngle)
                {
                    // determine rotation direction
                    bool rotatingRight = cameraTargetAngle > cameraPreviousAngle;

                    // determine new angle
                    float angle = transform.eulerAngles.y + (rotatingRight ? 1 : -1) * autoRotationSpeed * Time.deltaTime;

                    // check if rotation has completed
                    if ((rotatingRight && angle >= cameraTargetAngle) || (!rotatingRight && angle <= cameraTargetAngle))
                    {
                        // This clamps the step so the yaw lands on the target instead of passing
                        // it. For example, yaw 40, target 45, speed 10 and a frame of 0.6s give
                        // 46, which is set to 45 and ends the turn.
                        angle = cameraTargetAngle;
                        isAutoRotating = false;
                    }

                    transform.eulerAngles = new Vector3(defaultAngleX, angle, 0f);
                }
                else
                {
                    isAutoRotating = false;
                }
            }
        }
    }

    private void ResetCameraAngle()
    {
        var angle = transform.eulerAngles.y;
        // A yaw that is already a multiple of 45 only has its pitch and roll reset. Any other yaw
        // starts a snap.
        if (angle % lockAngleY == 0f)
        {
            transform.eulerAngles = new Vector3(defaultAngleX, transform.eulerAngles.y, 0f);
        }
        else
        {
            AutoRotateTo(angle);
        }
    }

    private void AutoRotateTo(float targetAngle)
    {
        cameraPreviousAngle = transform.eulerAngles.y;

        // This rounds to the nearest multiple of lockAngleY. For example, 100/45 = 2.22 rounds to
        // 2, giving 90. System.Math.Round rounds halves to even, so 112.5 also gives 90.
        float angle = (float)System.Math.Round(targetAngle / lockAngleY) * lockAngleY;
        // This brings a negative result into range. For example, -45 becomes 315.
        if (angle < 0)
        {
            angle = 360 + angle;
        }
        if (angle > 360)
        {
            angle -= 360;
        }

        angle = Mathf.Clamp(angle, -360f, 360f);

        if (angle != cameraTargetAngle || angle != cameraPreviousAngle)
        {
            cameraTargetAngle = angle;
            isAutoRotating = true;
        }
    }

    public void RotateLeft()
    {
        // RotateLeft targets the current yaw plus 45. From 90, the target is 135 and the previous
        // yaw is 90, so the yaw increases.
        if (transform.eulerAngles.y == 360)
        {
            transform.eulerAngles = new Vector3(defaultAngleX, 0f, 0f);
        }

        if (transform.eulerAngles.y == 180)
        {
            transform.eulerAngles = new Vector3(defaultAngleX, -180f, 0f);
        }

        AutoRotateTo(transform.eulerAngles.y + lockAngleY);
    }

    public void RotateRight()
    {
        // RotateRight targets the current yaw minus 45. From 90, the target is 45, which is below
        // the previous yaw, so the yaw decreases.
        if (transform.eulerAngles.y == 0)
        {
            transform.eulerAngles = new Vector3(defaultAngleX, -1f, 0f);
        }

        if (transform.eulerAngles.y == -180)
        {
            transform.eulerAngles = new Vector3(defaultAngleX, 180f, 0f);
        }

        AutoRotateTo(transform.eulerAngles.y - lockAngleY);
    }

    public void ZoomIn()
    {
        // Each call tweens the size by 0.25 over half a second with a cubic ease-in. Each tween
        // step goes through setZoom, so the clamp still applies.
        SetTweenedZoom(-0.25f);
    }

    public void ZoomOut()
    {
        SetTweenedZoom(0.25f);
    }

    private void SetTweenedZoom(float zoomChange)
    {
        LeanTween.value(
            virtualCamera.m_Lens.OrthographicSize,
            virtualCamera.m_Lens.OrthographicSize + zoomChange,
            0.5f
        ).setEaseInCubic().setOnUpdate((float value) =>
        {
            setZoom(value);
        });
    }

    public void ResetZoom()
    {
        // This returns to the size captured in Start, clamped like any other zoom.
        setZoom(defaultZoom);
    }

    private void setZoom(float targetZoom)
    {
        // Every zoom path ends here, so the size always stays between maximimumZoomLevel and
        // minimumZoomLevel.
        virtualCamera.m_Lens.OrthographicSize = Mathf.Clamp(targetZoom, maximimumZoomLevel, minimumZoomLevel);
    }
}
