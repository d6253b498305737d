/*
 * Slides and scales the HUD panels in and out in response to pause and player-focus events, and
 * plays overlay messages through the Animator. Each event only stores its flag and then calls one
 * function that derives every panel's visibility from both flags together, so the result depends
 * on the latest values rather than on the order the events arrive in. Each move is a tween on one
 * anchored-position axis plus a scale tween, both on unscaled time so they still run while the
 * time scale is zero.
 */
using TMPro;
using UnityEngine;

public class HUDManager : Singleton<HUDManager>
{
    [SerializeField] private RectTransform onScreenControls;
    [SerializeField] private RectTransform activityWindow;
    [SerializeField] private RectTransform playerStatsPanel;

    [SerializeField] private TextMeshProUGUI messageOverlay;
    
    private bool _isGamePaused;
    private bool _isPlayerFocused;
    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        EventManager.AddListener<PlayerFocusedEvent>(OnPlayerFocused);
        EventManager.AddListener<GamePausedEvent>(OnGamePaused);
    }

    private void OnGamePaused(GamePausedEvent obj)
    {
        _isGamePaused = obj.IsPaused;
        showOrHidePanels();
    }

    private void OnPlayerFocused(PlayerFocusedEvent obj)
    {
        _isPlayerFocused = obj.isFocused;
        showOrHidePanels();
    }

    /// <summary>
    /// Pause wins over focus: when paused, everything hides; when not paused, the stats and
    /// activity panels show, and the controls show only if the player is not focused.
    /// </summary>
    private void showOrHidePanels()
    {
        if (_isGamePaused)
        {
            hideHud();
            hideControls();
            return;
        }

        showHud();
        
        if (_isPlayerFocused)
            hideControls();
        else
            showControls();
    }

    private void showHud(float delay = 0f)
    {
        TweenTo(playerStatsPanel, 0f, true, delay);
        TweenTo(activityWindow, 0f, false, delay);
    }

    private void hideHud()
    {
        // The hidden offset equals the panel's own size: minus its width on x for the stats panel,
        // and minus its height on y for the activity window.
        TweenTo(playerStatsPanel, -playerStatsPanel.sizeDelta.x);
        TweenTo(activityWindow, -activityWindow.sizeDelta.y, false);
    }

    private void showControls()
    {
        TweenTo(onScreenControls, 0f);
    }

    private void hideControls()
    {
        TweenTo(onScreenControls, onScreenControls.sizeDelta.x);
    }

    public void ShowMessageOverlay(string message)
    {
        if (message == null || message.Length <= 0) return;
        
        messageOverlay.text = message;
        animator.SetTrigger("ShowOverlayMessage");
    }

    private void TweenTo(RectTransform rect, float anchorPosition, bool isHorizontal = true, float delay = 0f)
    {
        LeanTween.cancel(rect);
        LeanTween.value(isHorizontal ? rect.anchoredPosition.x : rect.anchoredPosition.y, anchorPosition, 0.3f)
            .setDelay(delay)
            .setIgnoreTimeScale(true)
            .setEase(anchorPosition == 0f ? LeanTweenType.easeInCirc : LeanTweenType.easeOutCirc)
            .setOnUpdate(value =>
            {
                var newAnchorPosition = rect.anchoredPosition;
                if (isHorizontal)
                    newAnchorPosition.x = value;
                else
                    newAnchorPosition.y = value;

                rect.anchoredPosition = newAnchorPosition;
            });

        // A target of 0 counts as showing, so the panel scales to one with easeInCirc; any other
        // target scales it to zero with easeOutCirc. Scaling starts 0.1 s after the slide.
        LeanTween.scale(rect, anchorPosition == 0f ? Vector3.one : Vector3.zero , 0.3f)
            .setDelay(delay + 0.1f)
            .setIgnoreTimeScale(true)
            .setEase(anchorPosition == 0f ? LeanTweenType.easeInCirc : LeanTweenType.easeOutCirc);
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener<PlayerFocusedEvent>(OnPlayerFocused);
        EventManager.RemoveListener<GamePausedEvent>(OnGamePaused);
    }
}
