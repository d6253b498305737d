/*
 * Moves the player instantly to a target transform that SetTarget provides beforehand. Enter
 * starts a coroutine that reports the waypoint as reached, stops the agent, warps to the target
 * and switches to idle within the same frame. Exit warps again unless the player itself is the
 * target, then shows the target's name as an overlay message.
 */
using System.Collections;
using UnityEngine;

public class TeleportState : InteractableAgentState
{
    private Transform _target;
    private string _targetName;
    private Coroutine _coroutine;

    public TeleportState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine,
        animator)
    {
        statsChangeModifier.Add(PlayerStatType.ENERGY, 1f);
        statsChangeModifier.Add(PlayerStatType.HUNGER, 1f);
    }

    public override void Enter()
    {
        base.Enter();
        // The coroutine's first step already changes state, so Exit runs before Enter reaches the
        // ClearActivity call below.
        _coroutine = player.StartCoroutine(HandleTeleport());

        Singleton<HUDActivityManager>.Instance.ClearActivity();
    }

    public override void Exit()
    {
        // _target must be set before Enter, because both the coroutine and Exit read its position.
        if (player.transform != _target)
            alignPlayerToTeleporterExit();

        if (_coroutine != null)
        {
            player.StopCoroutine(_coroutine);
            _coroutine = null;
        }

        Singleton<HUDManager>.Instance.ShowMessageOverlay(_targetName);
        base.Exit();
    }

    IEnumerator HandleTeleport()
    {
        EventManager.Broadcast(new WayPointReachedEvent
        {
            destination = player.agent.destination
        });
        player.agent.isStopped = true;
        alignPlayerToTeleporterExit();

        LeaveState();

        yield return null;
    }

    private void alignPlayerToTeleporterExit()
    {
        player.agent.Warp(_target.position);
        player.transform.rotation = _target.rotation;
    }

    private void LeaveState()
    {
        stateMachine.ChangeState(player.idle);
    }

    internal void SetTarget(Transform target, string targetName)
    {
        _target = target;
        _targetName = targetName;
    }
}
