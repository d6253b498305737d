/*
 * Final player state: entering stops the agent, switches to the focus camera, shows one of two HUD
 * messages chosen by the forfeit flag, raises the game-over animation flag and plays the game-over
 * sound.
 */
using UnityEngine;

public class GameOverState: State
{
    private bool _isForfeit = false;

    private const string MESSAGE_FORFEIT = "Sylar hat aufgegeben.";
    private const string MESSAGE_NO_ENERGY = "Sylar hat keine Energie mehr";

    public GameOverState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine, animator)
    {
    }

    public override void Enter()
    {
        base.Enter();
        player.agent.isStopped = true;
        player.FocusPlayer(true);

        Singleton<HUDActivityManager>.Instance.SetActivity(_isForfeit ? MESSAGE_FORFEIT : MESSAGE_NO_ENERGY);
        
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerGameOver, true);
        Singleton<AudioManager>.Instance.playSound(Singleton<GameAssetHelper>.Instance.audioGameOver);
    }

    /// <summary>
    /// Enter reads this flag, so it must be set before the state change; Player.OnGameOver does
    /// this.
    /// </summary>
    internal void SetForfeit(bool isForfeit)
    {
        _isForfeit = isForfeit;
    }
}
