/*
 * Tracks the elapsed time and score of a run and shows them in the HUD. Time only advances after
 * Init starts the run, which the idle-sit state calls on the first click. It listens for energy
 * updates and broadcasts GameOverEvent once energy drops to zero or below. On GameOverEvent it
 * saves score, time and timestamp as JSON under "lastGame" in PlayerPrefs and loads the score
 * scene.
 */
using System;
using System.Globalization;
using System.Threading;
using TMPro;
using UnityEngine;

public class GameProgressManager : Singleton<GameProgressManager>
{
    private float _time = 0;
    private float _score = 0;

    private bool _isRunning = false;

    public IInteractableAction ActiveInteractable = null;
    public Color dangerColor;
    public Color primaryColor;

    void Start()
    {
        Singleton<GameAssetHelper>.Instance.HUDPointsContainer?.SetActive(false);
        
        // set globalization for score
        CultureInfo customCulture = new CultureInfo("de-DE");
        customCulture.NumberFormat.CurrencyDecimalDigits = 2;
        customCulture.NumberFormat.CurrencyDecimalSeparator = ",";
        customCulture.NumberFormat.CurrencyGroupSeparator = ".";
        // Setting the thread culture makes the "{0:n0}" formats below group digits with the German
        // separator, e.g. 12345 shows as 12.345.
        Thread.CurrentThread.CurrentCulture = customCulture;
        
        EventManager.AddListener<PlayerStatUpdatedEvent>(OnPlayerStatChanged);
        EventManager.AddListener<GameOverEvent>(OnGameOver);
        
        
        UpdateScoreField();
    }

    private void OnGameOver(GameOverEvent obj)
    {
        GameStats stats = new GameStats();
        stats.points = _score;
        stats.time = _time;
        stats.playedAt = DateTime.Now;
        PlayerPrefs.SetString("lastGame", JsonUtility.ToJson(stats));
        
        GameSceneManager.Instance.LoadScene("ScoreScene", 3);
    }

    private void OnPlayerStatChanged(PlayerStatUpdatedEvent obj)
    {
        if (obj.type == PlayerStatType.ENERGY)
        {
            // Any energy update at or below zero triggers the broadcast, so the player's game-over
            // state follows from this listener.
            if (obj.value <= 0) {
                EventManager.Broadcast(new GameOverEvent());
            }            
        }        
    }

    void Update()
    {
        if (!_isRunning) return;
        
        _time += Time.deltaTime;
        UpdateTimeField();
    }

    private void UpdateTimeField()
    {
        if (Singleton<GameAssetHelper>.Instance.HUDTimeField != null)
        {
            float minutes = Mathf.FloorToInt(_time / 60f);
            // Example: _time 125.7 gives minutes 2 and seconds 5, shown as "02:05".
            float seconds = Mathf.FloorToInt(_time % 60);
            Singleton<GameAssetHelper>.Instance.HUDTimeField.text = string.Format("{0:00}:{1:00}", minutes, seconds);
        }
    }

    private void UpdateScoreField()
    {
        if (Singleton<GameAssetHelper>.Instance.HUDScoreField != null)
        {
            Singleton<GameAssetHelper>.Instance.HUDScoreField.text = string.Format("{0:n0}", _score);
        }
    }

    public void Init() {
        // Calls while a run is active change nothing, so leaving idle-sit again does not reset the
        // clock or score.
        if (!_isRunning)
        {
            _time = 0;
            _score = 0;
            _isRunning = true;
            Singleton<GameAssetHelper>.Instance.HUDPointsContainer?.SetActive(true);
        }
    }

    public float AddScore(float score) {
        float oldScore = _score;
        _score += score;

        // The total never goes below zero: 3 plus -10 gives 0.
        if (_score < 0)
        {
            _score = 0;
        }

        if (Singleton<GameAssetHelper>.Instance.HUDScoreField == null) {
            return _score;
        }

        // Cancelling the running tween stops two quick additions from writing the field at once;
        // the new tween starts from the previous total, not the number currently on screen.
        LeanTween.cancel(Singleton<GameAssetHelper>.Instance.HUDScoreField.gameObject);
        LeanTween.value(Singleton<GameAssetHelper>.Instance.HUDScoreField.gameObject, oldScore, _score, 1f).setOnUpdate((float value) => {
            Singleton<GameAssetHelper>.Instance.HUDScoreField.text = string.Format("{0:n0}", value);
        });

        // The popup shows only for gains, using the raw added amount rather than the new total.
        if (score > 0) {
            PointsPopup.Create(score, primaryColor);
        }
        
        return _score;
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener<PlayerStatUpdatedEvent>(OnPlayerStatChanged);        
        EventManager.RemoveListener<GameOverEvent>(OnGameOver);        
    }
}
