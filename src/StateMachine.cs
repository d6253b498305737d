/// <summary>
/// Tracks the current state and the one before it. Every change exits the old state before entering
/// the new one, and returning simply changes back to the stored previous state.
/// </summary>
public class StateMachine
{
    public State PreviousState { get; private set; }
    public State CurrentState { get; private set; } = null;

    public void Initialize(State startingState)
    {
        PreviousState = null;
        CurrentState = startingState;
        startingState.Enter();
    }

    public void ChangeState(State newState)
    {
        PreviousState = CurrentState;
        CurrentState.Exit();
        CurrentState = newState;
        newState.Enter();
    }

    public void ReturnToPreviousState()
    {
        if (PreviousState == null) return;
        ChangeState(PreviousState);
    }
}
