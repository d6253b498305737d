/*
 * Eating state: entering halts the agent, raises the eat animation flag and starts the eating
 * sound; leaving stops the sound, clears the flag and clears the HUD activity before the base exit
 * runs.
 */
using UnityEngine;

public class EatState : State
{    
    public EatState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine, animator)
    {
    }

    public override void Enter()
    {
        base.Enter();

        player.StopAgent();

        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerEat, true);

        Singleton<AudioManager>.Instance.playSound(Singleton<GameAssetHelper>.Instance.audioEating);
    }

    public override void Exit()
    {
        Singleton<AudioManager>.Instance.stopSound();

        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerEat, false);
        Singleton<HUDActivityManager>.Instance.ClearActivity();

        base.Exit();
    }
    
}
