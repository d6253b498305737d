/*
 * Puts the dog to sleep: the agent stops, the player is focused, the sleep animation and a HUD
 * message start, and the audio volume drops. While asleep, the state's modifiers lower the energy
 * stat and raise hunger slightly, and a coroutine takes one point of score every 1.5 seconds.
 * Sleep ends by switching to idle, either on a screen click or touch outside the UI, or once the
 * score reaches zero.
 */
using System.Collections;
using UnityEngine;

public class SleepState : State
{
    private Coroutine _decreasingPointsRoutine;
    private const string MESSAGE = "Sylar ruht sich aus. Diese Aktion kostet dich Punkte.";

    public SleepState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine,
        animator)
    {
        statsChangeModifier.Add(PlayerStatType.ENERGY, -2f);
        statsChangeModifier.Add(PlayerStatType.HUNGER, 0.1f);
    }

    public override void Enter()
    {
        base.Enter();
        player.StopAgent();
        player.FocusPlayer(true);
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerSleep, true);
        Singleton<HUDActivityManager>.Instance.SetActivity(MESSAGE);
        
        Singleton<AudioManager>.Instance.SetVolume(Singleton<AudioManager>.Instance.sleepVolume, 0.33f);
        _decreasingPointsRoutine = player.StartCoroutine(DecreasePoints());
    }

    IEnumerator DecreasePoints()
    {
        while (true)
        {
            // With a score of 10, sleep lasts about 15 s before the score reaches zero and wakes
            // the dog. A score already at zero or below still loses one more point first.
            yield return RenriMexUtils.Wait(1.5f);
            var score = Singleton<GameProgressManager>.Instance.AddScore(-1);
            if (score <= 0) StopSleeping();
        }
    }

    public override void BindInput()
    {
        // Both the click and touch sources are bound, and base.BindInput records that they must be
        // released on destroy.
        Singleton<PlayerInputManager>.Instance.OnScreenClicked += StopSleepingOnInput;
        Singleton<TouchInputManager>.Instance.OnScreenTouched += StopSleepingOnInput;
        base.BindInput();
    }

    public override void UnbindInput()
    {
        Singleton<PlayerInputManager>.Instance.OnScreenClicked -= StopSleepingOnInput;
        Singleton<TouchInputManager>.Instance.OnScreenTouched -= StopSleepingOnInput;
        base.UnbindInput();
    }

    /// <summary>
    /// base.Exit unbinds the input at once, so a tap during the wake-up delay does not wake the
    /// dog again; only the HUD text waits for DelayedExit.
    /// </summary>
    public override void Exit()
    {
        if (_decreasingPointsRoutine != null)
        {
            player.StopCoroutine(_decreasingPointsRoutine);
            _decreasingPointsRoutine = null;
        }

        base.Exit();
        player.StartCoroutine(DelayedExit());
    }

    /// <summary>
    /// The wake-up animation plays during the delay, before the HUD text is cleared; a sleep that
    /// began again meanwhile keeps its text.
    /// </summary>
    private IEnumerator DelayedExit(float delay = 1f)
    {
        player.FocusPlayer(false);
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerSleep, false);
        yield return RenriMexUtils.Wait(delay);

        if (stateMachine.CurrentState != this)
        {
            Singleton<HUDActivityManager>.Instance.ClearActivity();
        }
    }

    private void StopSleepingOnInput(Vector3 screenPosition)
    {
        // Taps on UI elements are ignored, so they do not wake the dog.
        if (RenriMexUtils.IsPointerOverUIElement())
            return;

        StopSleeping();
    }

    private void StopSleeping()
    {
        // The volume is restored here rather than in Exit, so it returns to the default only on
        // these two wake paths.
        Singleton<AudioManager>.Instance.SetVolume(Singleton<AudioManager>.Instance.defaultVolume, 0.33f);
        stateMachine.ChangeState(player.idle);
    }
}
