/// <summary>
/// Event instances shared by their senders.
/// </summary>
public static class Events
{
    public static readonly GamePausedEvent GamePausedEvent = new GamePausedEvent();
}
