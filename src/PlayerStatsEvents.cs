/*
 * Event payloads for a stat change and for the player gaining or losing focus. The stat event
 * gives the stat type, the value and whether that value is absolute.
 */
using UnityEngine;

public class PlayerStatUpdatedEvent : GameEvent
{
    public PlayerStatType type;
    public float value;
    public bool absolute;

    /// <summary>
    /// The parameterless constructors leave every field at its default, so the fields must be set
    /// afterward.
    /// </summary>
    public PlayerStatUpdatedEvent()
    {

    }

    public PlayerStatUpdatedEvent(PlayerStatType type, float value, bool absolute)
    {
        this.type = type;
        this.value = value;
        this.absolute = absolute;
    }
}

public class PlayerFocusedEvent : GameEvent
{
    public bool isFocused;

    public PlayerFocusedEvent() { }

    public PlayerFocusedEvent(bool focused)
    {
        isFocused = focused;
    }
}
