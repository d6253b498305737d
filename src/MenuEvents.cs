/// <summary>
/// Menu event payloads for pause, options-menu and game-over state. Game over defaults to not
/// forfeited.
/// </summary>
public class GamePausedEvent : GameEvent
{
    public bool IsPaused;
}

public class OptionsMenuEvent : GameEvent
{
    public bool IsOptionsMenu;
}

public class GameOverEvent : GameEvent
{
    public bool isForfeit;

    public GameOverEvent() { isForfeit = false; }
    public GameOverEvent(bool forfeit) { isForfeit = forfeit; }
}
