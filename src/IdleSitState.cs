/*
 * Resting state the player starts in, showing the focus camera, the sit animation and a waiting
 * message. Its constructor registers energy and hunger entries in statsChangeModifier. Any click
 * or touch that is not over UI starts the run through GameProgressManager.Init, plays a sound and
 * hands over to the idle state.
 */
using UnityEngine;

public class IdleSitState : State
{
    private const string MESSAGE = "Sylar wartet auf deine Befehle";
    
    public IdleSitState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine, animator)
    {
        statsChangeModifier.Add(PlayerStatType.ENERGY, -0.25f);
        statsChangeModifier.Add(PlayerStatType.HUNGER, 0.1f);
    }

    public override void Enter()
    {
        base.Enter();

        player.FocusPlayer(true);
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerSit, true);
        Singleton<HUDActivityManager>.Instance.SetActivity(MESSAGE);
    }

    public override void BindInput()
    {
        // Mouse and touch both route to StopSitting, and UnbindInput removes the same handlers, so
        // a left state stops reacting to input.
        Singleton<PlayerInputManager>.Instance.OnScreenClicked += StopSitting;
        Singleton<TouchInputManager>.Instance.OnScreenTouched += StopSitting;
        base.BindInput();
    }

    public override void UnbindInput()
    {
        Singleton<PlayerInputManager>.Instance.OnScreenClicked -= StopSitting;
        Singleton<TouchInputManager>.Instance.OnScreenTouched -= StopSitting;
        base.UnbindInput();
    }

    public override void Exit()
    {
        player.FocusPlayer(false);
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerSit, false);
        base.Exit();
    }

    private void StopSitting(Vector3 screenPosition)
    {
        // Clicks on UI elements are ignored so HUD buttons don't wake the player.
        if (RenriMexUtils.IsPointerOverUIElement()){
            return;
        }

        Singleton<GameProgressManager>.Instance.Init();

        Singleton<AudioManager>.Instance.playSound(Singleton<GameAssetHelper>.Instance.audioIdleSit);
        // Init runs before the state change, so the timer is already running when the idle state
        // begins.
        stateMachine.ChangeState(player.idle);
    }
}
