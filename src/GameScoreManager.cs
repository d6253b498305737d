/*
 * Loads the last game's stats from JSON saved in PlayerPrefs, shows them, and then animates them
 * into the total score. Two 2.5-second eased tweens run in sequence. The first drains points into
 * the total, and when it completes it starts the second, which drains time into the total. At the
 * end, the last-game fields are restored to their full values while the total keeps points plus
 * time.
 */
using System;
using TMPro;
using UnityEngine;

public class GameScoreManager : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI totalScoreField;
    
    [SerializeField]
    private TextMeshProUGUI lastGameScoreField;
    
    [SerializeField]
    private TextMeshProUGUI lastGameTimeField;
    
    private GameStats _lastGameStats;
    
    private void Start()
    {
        _lastGameStats = new GameStats();
        // FromJsonOverwrite fills the newly created GameStats, so any field absent from the JSON
        // keeps its default.
        JsonUtility.FromJsonOverwrite(PlayerPrefs.GetString("lastGame"), _lastGameStats);
        
        setLastGamePoints(_lastGameStats.points);
        setLastGameTime(_lastGameStats.time);
        
        LeanTween.value(_lastGameStats.points, 0f,2.5f)
            .setEase(LeanTweenType.easeOutCubic)
            .setOnUpdate(delegate(float value)
            {
                setLastGamePoints(value);
                // The total rises as the shown points fall; with 1200 points, when value is 300
                // the total shows 900.
                setTotalScore(_lastGameStats.points - value);
            })
            .setOnComplete(delegate()
            {
                LeanTween.value(_lastGameStats.time, 0f, 2.5f)
                    .setEase(LeanTweenType.easeOutCubic)
                    .setOnUpdate(delegate(float value)
                    {
                        setLastGameTime(value);
                        setTotalScore(_lastGameStats.points + _lastGameStats.time - value);
                    })
                    .setOnComplete(delegate(object _)
                    {
                        setLastGamePoints(_lastGameStats.points);
                        setLastGameTime(_lastGameStats.time);
                    });
            });
    }

    private void setLastGameTime(float value)
    {
        // For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as 02:05.
        float minutes = Mathf.FloorToInt(value / 60);  
        float seconds = Mathf.FloorToInt(value % 60);
        lastGameTimeField.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    private void setLastGamePoints(float value)
    {
        // The n0 format groups thousands and rounds to a whole number, so the tween's fractions
        // never show.
        lastGameScoreField.text = String.Format("{0:n0}", value);
    }

    private void setTotalScore(float value)
    {
        totalScoreField.text = String.Format("{0:n0}", value);
    }
}
