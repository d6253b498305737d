/*
 * Checks the event bus and the state machine on their own, with no scene loaded. Listener calls
 * are counted in instance fields, and state entries and exits are written to a log as "+name" and
 * "-name". xUnit creates a new class instance for each test, and the GameTest constructor clears
 * EventManager, so every test starts with zero counters, an empty log and no listeners.
 */
using System.Collections.Generic;
using Xunit;

// Rules of the game's plain classes, which need no scene.

public class EventManagerTests : GameTest
{
    class Ping : GameEvent { }
    /// <summary>
    /// A subclass of Ping. It is used to show that a broadcast is matched to its exact type, not to
    /// its base types.
    /// </summary>
    class LoudPing : Ping { }

    int _pings, _others, _loud;
    void OnPing(Ping e) => _pings++;
    void OnOther(Ping e) => _others++;
    void OnLoud(LoudPing e) => _loud++;

    [Fact]
    public void AListenerAddedTwiceIsCalledOnce()
    {
        EventManager.AddListener<Ping>(OnPing);
        // Adding the same method a second time must not register a second call; the assertion
        // expects one call each for OnPing and OnOther.
        EventManager.AddListener<Ping>(OnPing);
        EventManager.AddListener<Ping>(OnOther);
        EventManager.Broadcast(new Ping());
        Assert.Equal((1, 1), (_pings, _others));
    }

    [Fact]
    public void ARemovedListenerIsNotCalledAndCanBeAddedAgain()
    {
        EventManager.AddListener<Ping>(OnPing);
        EventManager.AddListener<Ping>(OnOther);
        EventManager.RemoveListener<Ping>(OnPing);
        EventManager.Broadcast(new Ping());
        Assert.Equal((0, 1), (_pings, _others));
        // After this line no listener is left, so the next broadcast must leave both counters
        // unchanged at (0, 1). The listener added after it then raises _pings to 1.
        EventManager.RemoveListener<Ping>(OnOther);
        EventManager.Broadcast(new Ping());
        EventManager.AddListener<Ping>(OnPing);
        EventManager.Broadcast(new Ping());
        Assert.Equal((1, 1), (_pings, _others));
    }

    [Fact]
    public void OnlyListenersOfTheExactEventTypeAreReached()
    {
        EventManager.AddListener<Ping>(OnPing);
        EventManager.AddListener<LoudPing>(OnLoud);
        // A LoudPing is also a Ping, but the Ping listener stays at 0. Dispatch is therefore by
        // the event's own type only.
        EventManager.Broadcast(new LoudPing());
        Assert.Equal((0, 1), (_pings, _loud));
    }

    [Fact]
    public void ClearDropsEveryListener()
    {
        EventManager.AddListener<Ping>(OnPing);
        // Adding again after Clear must work. This shows Clear empties the registrations without
        // leaving the bus unusable.
        EventManager.Clear();
        EventManager.Broadcast(new Ping());
        Assert.Equal(0, _pings);
        EventManager.AddListener<Ping>(OnPing);
        EventManager.Broadcast(new Ping());
        Assert.Equal(1, _pings);
    }
}

public class StateMachineTests : GameTest
{
    readonly List<string> _log = new List<string>();
    readonly StateMachine _machine = new StateMachine();

    class Probe : State
    {
        readonly string _name;
        readonly List<string> _log;
        /// <summary>
        /// Passes null for the other two base arguments, so the base Enter and Exit must tolerate
        /// them. Logging after the base call records the transition only once the base work is
        /// done.
        /// </summary>
        public Probe(string name, List<string> log, StateMachine machine) : base(null, machine, null) { _name = name; _log = log; }
        public override void Enter() { base.Enter(); _log.Add("+" + _name); }
        public override void Exit() { base.Exit(); _log.Add("-" + _name); }
    }

    [Fact]
    public void ReturningBeforeAnyChangeDoesNothing()
    {
        var a = new Probe("a", _log, _machine);
        _machine.Initialize(a);
        // With no earlier change there is no previous state. The state stays a, and the log holds
        // no exit or second entry.
        _machine.ReturnToPreviousState();
        Assert.Same(a, _machine.CurrentState);
        Assert.Equal(new[] { "+a" }, _log);
    }

    [Fact]
    public void AfterAReturnThePreviousStateIsTheOneLeft()
    {
        var a = new Probe("a", _log, _machine);
        var b = new Probe("b", _log, _machine);
        _machine.Initialize(a);
        _machine.ChangeState(b);
        _machine.ReturnToPreviousState();
        Assert.Same(a, _machine.CurrentState);
        Assert.Same(b, _machine.PreviousState);
        // The log order shows each change exits the old state before entering the new one. A
        // return counts as a change, so PreviousState becomes b.
        Assert.Equal(new[] { "+a", "-a", "+b", "-b", "+a" }, _log);
    }
}
