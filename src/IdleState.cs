/*
 * Standing state: while the agent still has distance left it switches to walking; otherwise it
 * counts time in idle and switches to idle-sit once idleToSitTime is exceeded. Click-to-move
 * handling comes from InteractableAgentState.
 */
using UnityEngine;
using UnityEngine.AI;

public class IdleState : InteractableAgentState
{
    private const string MESSAGE = "Sylar ist bereit";

    private float _timeInIdle = 0;

    public IdleState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine, animator)
    {
        statsChangeModifier.Add(PlayerStatType.ENERGY, 0.05f);
        statsChangeModifier.Add(PlayerStatType.HUNGER, 0.5f);
    }

    public override void Enter()
    {
        base.Enter();
        
        // Reset on every entry, so with idleToSitTime 5 the player sits after just over 5 seconds
        // of continuous standing.
        _timeInIdle = 0;

        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerIdle, true);
        Singleton<HUDActivityManager>.Instance.SetActivity(MESSAGE);
    }

    public override void Exit()
    {
        base.Exit();
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerIdle, false);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // hasAgentReachedTarget also shows or hides the target marker as a side effect.
        if (!hasAgentReachedTarget())
        {
            stateMachine.ChangeState(player.walking);
        }
        else {
            _timeInIdle += Time.deltaTime;
            if (_timeInIdle > player.idleToSitTime) {
                stateMachine.ChangeState(player.idleSit);
            }
        }
    }
}
