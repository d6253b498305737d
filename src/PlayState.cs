/*
 * Stops the agent and runs the play animation with a randomly chosen paw while the state is
 * active; leaving ends the animation and clears the HUD activity text.
 */
using UnityEngine;

public class PlayState : State
{
    private bool _isLeftPaw;

    public PlayState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine, animator)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.StopAgent();
        // Random.value lies in [0,1], so each paw has about even odds.
        _isLeftPaw = Random.value >= 0.5;
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerIsLeftPaw, _isLeftPaw);
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerPlaying, true);
    }

    public override void Exit()
    {
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerPlaying, false);
        Singleton<HUDActivityManager>.Instance.ClearActivity();
        base.Exit();
    }
}
