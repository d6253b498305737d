/*
 * Pauses and resumes the game from Escape, from the menu's own buttons, and when the application
 * loses focus. Every change goes through one coroutine. When pausing, it broadcasts the paused
 * event and sets the time scale to zero before the menu animation; when resuming, it waits for the
 * animation before restoring time and broadcasting. The waits use real time, so they still run
 * while the time scale is zero.
 */
using System.Collections;
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject hudCanvas;
    [SerializeField] private GameObject pauseMenuUI;
    [SerializeField] public Animator animator;

    [Header("Animations")]
    public float transitionDurationPause = 1f;
    public float transitionDurationResume = 0.75f;
    
    
    public bool GameIsPaused { get; private set; } = false;

    void Start()
    {
        if (animator == null)
            animator = GetComponent<Animator>();

        if (pauseMenuUI == null)
            pauseMenuUI = gameObject;

        if (!pauseMenuUI.activeSelf)
            pauseMenuUI.SetActive(true);

        // Running the unpaused path once makes the animator, time scale and listeners match the
        // initial state, even though GameIsPaused already starts false.
        if (pauseMenuUI.activeSelf)
            StartCoroutine(ForcePauseMenuState(false));

        GameIsPaused = false;
        
        Singleton<MenuInputManager>.Instance.OnEscapeDown += OnEscapePressed;
    }

    void OnEscapePressed()
    {
        if (GameIsPaused)
            Resume();
        else
            Pause();
    }

    public void Pause()
    {
        SetPauseMenuState(true);
    }

    public void Resume()
    {
        SetPauseMenuState(false);
    }

    public void Forfeit()
    {
        // The game-over broadcast goes out while the game is still paused; Resume then restores
        // time.
        EventManager.Broadcast(new GameOverEvent(true));
        Resume();
    }

    private void SetPauseMenuState(bool newPausedState)
    {
        if (GameIsPaused == newPausedState) return;
        StartCoroutine(ForcePauseMenuState(newPausedState));
    }

    private IEnumerator ForcePauseMenuState(bool newPausedState)
    {
        var evt = Events.GamePausedEvent;
        evt.IsPaused = newPausedState;

        // GameIsPaused flips at the start of a pause but only at the end of a resume, after the
        // animation wait.
        if (newPausedState)
        {
            EventManager.Broadcast(evt);
            Time.timeScale = 0f;
            GameIsPaused = true;
        }

        if (animator != null)
        {
            animator.SetBool("GamePaused", newPausedState);
            yield return RenriMexUtils.WaitRealtime(newPausedState ? transitionDurationPause : transitionDurationResume);
        }

        if (!newPausedState)
        {
            Time.timeScale = 1f;
            EventManager.Broadcast(evt);
            GameIsPaused = false;
        }
    }

    #region Pause Management on Mobile

    /// <summary>
    /// Losing focus or being suspended pauses the game, but regaining focus does not resume it.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (!GameIsPaused && !hasFocus)
        {
            Pause();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (!GameIsPaused && pauseStatus)
        {
            Pause();
        }
    }

    #endregion

    private void OnDestroy()
    {
        Singleton<MenuInputManager>.Instance.OnEscapeDown -= OnEscapePressed;
        StopAllCoroutines();
    }
}
