/*
 * Plain data record of one game's points, time, total points and timestamp.
 */
using UnityEngine;
using System;


public class GameStats
{
    public float points, time, totalPoints;
    public DateTime playedAt;
}
