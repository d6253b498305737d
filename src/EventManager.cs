using System;
using System.Collections.Generic;
using UnityEngine;

public class GameEvent {}

/// <summary>
/// This static class allows publishers and subscribers to communicate, greatly decoupling
/// code that might have previously had to share a common reference to a class.
/// </summary>
public static class EventManager
{
    /// <summary>
    /// The static lookup of events in the game.
    /// </summary>
    private static readonly Dictionary<Type, Action<GameEvent>> s_Events = new Dictionary<Type, Action<GameEvent>>();

    /// <summary>
    /// The static lookup of event by delegates.
    /// </summary>
    private static readonly Dictionary<Delegate, Action<GameEvent>> s_EventLookups = new Dictionary<Delegate, Action<GameEvent>>();

    /// <summary>
    /// Adds an event to the game.
    /// </summary>
    /// <param name="evt"></param>
    /// <typeparam name="T"></typeparam>
    public static void AddListener<T>(Action<T> evt) where T : GameEvent
    {
        // Delegates with the same method and target compare equal. A method group passed again is
        // therefore ignored here and still matches in RemoveListener.
        if (!s_EventLookups.ContainsKey(evt))
        {
            // The cast always succeeds because Broadcast only reaches listeners stored under the
            // event's exact runtime type.
            Action<GameEvent> newAction = (e) => evt((T)e);
            s_EventLookups[evt] = newAction;

            if (s_Events.TryGetValue(typeof(T), out var internalAction))
            {
                // Delegates are immutable, so the combined result must be stored back into the
                // dictionary.
                s_Events[typeof(T)] = internalAction += newAction;
            }
            else
            {
                s_Events[typeof(T)] = newAction;
            }
        }
    }

    /// <summary>
    /// Removes an event from the game.
    /// </summary>
    /// <param name="evt"></param>
    /// <typeparam name="T"></typeparam>
    public static void RemoveListener<T>(Action<T> evt) where T : GameEvent
    {
        if (s_EventLookups.TryGetValue(evt, out var action))
        {
            if (s_Events.TryGetValue(typeof(T), out var tEvent))
            {
                tEvent -= action;

                // Removing the last listener leaves null, so the type key is dropped entirely.
                if (tEvent == null)
                {
                    s_Events.Remove(typeof(T));
                }
                else
                {
                    s_Events[typeof(T)] = tEvent;
                }
            }

            s_EventLookups.Remove(evt);
        }
    }

    /// <summary>
    /// Broadcasts an event to all subscribers.
    /// </summary>
    /// <param name="evt"></param>
    public static void Broadcast(GameEvent evt)
    {
        // Only the exact runtime type is matched; listeners on a base event type never see
        // subclass events. A null event throws here.
        if (s_Events.TryGetValue(evt.GetType(), out var action))
        {
            // Handlers run in subscription order, and an exception stops the remaining ones. The
            // fetched delegate is a snapshot, so listener changes during a broadcast take effect
            // on the next one.
            action.Invoke(evt);
        }
    }

    /// <summary>
    /// Removes all events from event manager.
    /// </summary>
    public static void Clear()
    {
        // Both lookups are static and survive scene loads until this is called.
        s_Events.Clear();
        s_EventLookups.Clear();
    }
}
