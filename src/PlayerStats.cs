/*
 * Registry of player stat assets keyed by type. It changes their values within min and max and
 * broadcasts PlayerStatUpdatedEvent. UpdateStat scales a rate by the stat's base per-second change
 * and by a modifier taken from other stats. UpdateStatAbsolute adds a raw amount and marks its
 * event as absolute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/* STAT MANAGEMEHT */
public class PlayerStats : Singleton<PlayerStats> {

    private Dictionary<PlayerStatType, PlayerStatSO> stats = new Dictionary<PlayerStatType, PlayerStatSO>();

    public void initStat(PlayerStatSO stat) {
        // Dictionary.Add throws if a stat of the same type was already registered.
        stats.Add(stat.type, stat);
    }

    public void UpdateStat(PlayerStatType type, float valueChange)
    {
        PlayerStatSO stat = Get(type);
        if (stat != null)
        {
            // getModifier never returns less than 1.
            float modifier = getModifier(stat);
            float change = valueChange * stat.changePerSecondBase;
            // Gains are boosted only when the modifier exceeds 2, losses by any modifier: base 2
            // and valueChange 0.5 give 1, and with modifier 3 add 2×3 for 7; valueChange -0.25
            // gives -0.5, and modifier 1.5 makes it -0.75.
            if (change > 0 && modifier > 2f)
            {
                change += stat.changePerSecondBase * modifier;
            }

            if (change < 0)
            {
                change = change * modifier;
            }

            float newValue = stat.value + change;
            // The update is skipped when there is no change or the value stays the same.
            if (change != 0 && newValue != stat.value)
            {
                stat.value = Mathf.Clamp(newValue, stat.minValue, stat.maxValue);
                EventManager.Broadcast(new PlayerStatUpdatedEvent(type, stat.value, false));
            }
        }
    }

    private float getModifier(PlayerStatSO stat) {
        float maxModifierValue = 1;
        Array.ForEach(stat.modifiers, (modifier) => {
            PlayerStatSO otherStat = Get(modifier.type);
            // The other stat's value divided by its range width is fed to the curve, e.g. 30 of
            // 0..100 evaluates at 0.3; the largest curve result over all modifiers wins.
            float percentage = otherStat.value / (otherStat.maxValue - otherStat.minValue);

            float modifierValue = modifier.multiplierValue.Evaluate(percentage);
            if (modifierValue > maxModifierValue) {
                maxModifierValue = modifierValue;
            }
        });       

        return maxModifierValue;
    }

    public void UpdateStatAbsolute(PlayerStatType type, float valueChange)
    {
        PlayerStatSO stat = Get(type);
        if (stat != null)
        {
            float newValue = stat.value + valueChange;
            // No modifier applies here, and the event is flagged true to mark an absolute change.
            if (valueChange != 0)
            {
                stat.value = Mathf.Clamp(newValue, stat.minValue, stat.maxValue);
                EventManager.Broadcast(new PlayerStatUpdatedEvent(type, stat.value, true));
            }
        }
    }

    public float GetValue(PlayerStatType type) {
       PlayerStatSO stat = Get(type);
       if (stat != null) {
            return stat.value;
       } 
       
       return -1;
    }

    internal Dictionary<PlayerStatType, PlayerStatSO>.KeyCollection getRegisteredStats()
    {
        return stats.Keys;
    }

    public PlayerStatSO Get(PlayerStatType type) {
        // The indexer throws KeyNotFoundException for a type never passed to initStat.
        return stats[type];
    }
}
