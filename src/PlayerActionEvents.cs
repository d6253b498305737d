using UnityEngine;

public class WayPointAddedEvent : GameEvent
{
    /// <summary>
    /// The position at which the character is meant to visit
    /// </summary>
    public Vector3 destination;
}

/// <summary>
/// These types share a field layout but stay separate types, so listeners for one never receive the
/// other.
/// </summary>
public class WayPointReachedEvent : GameEvent
{
    /// <summary>
    /// The position at which the character is meant to visit
    /// </summary>
    public Vector3 destination;
}

public class InteractableSelectedEvent : GameEvent
{
    /// <summary>
    /// The interactable object that was selected by the player.
    /// If not selectable, this event should not be fired.
    /// </summary>
    public IInteractableAction interactable;
}
