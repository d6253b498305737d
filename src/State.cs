/*
 * Base class for the player's states. It holds the player, animator and state machine, binds input
 * on Enter and unbinds it on Exit, and scales per-stat rates by the fixed time step in
 * StatsUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class State
{
    protected Player player;
    protected Animator animator;
    protected StateMachine stateMachine;
    public IInteractableAction currentInteractable;
    private bool _inputBound;

    /// <summary>
    /// Rates keyed by stat. StatsUpdate leaves stats without an entry alone; for example, a rate of
    /// 3 with a 0.02 s fixed step adds 0.06 per call.
    /// </summary>
    protected Dictionary<PlayerStatType, float> statsChangeModifier = new Dictionary<PlayerStatType, float>();

    protected State(Player player, StateMachine stateMachine, Animator animator)
    {
        this.player = player;
        this.stateMachine = stateMachine;
        this.animator = animator;
    }

    public virtual void Enter()
    {
        BindInput();
    }

    public virtual void HandleInput()
    {
    }

    public virtual void LogicUpdate()
    {
    }

    public virtual void StatsUpdate()
    {
        foreach (var playerStat in Singleton<PlayerStats>.Instance.getRegisteredStats())
        {
            if (!statsChangeModifier.ContainsKey(playerStat)) continue;
            Singleton<PlayerStats>.Instance.UpdateStat(playerStat, statsChangeModifier[playerStat] * Time.fixedDeltaTime);
        }
    }

    public virtual void PhysicsUpdate()
    {
    }

    public virtual void Exit()
    {
        UnbindInput();

        currentInteractable = null;
    }

    public virtual void DrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(player.agent.destination, 0.25f);
    }

    public virtual void OnDestroy()
    {
        // Unbinds only if input is still bound, so a state destroyed after its Exit does not
        // release its handlers twice.
        if (_inputBound)
            UnbindInput();
    }


    public virtual void BindInput()
    {
        _inputBound = true;
    }

    public virtual void UnbindInput()
    {
        _inputBound = false;
    }

    private string StateName()
    {
        var str = this.ToString();
        // Removes the first "State": "JumpingState" becomes "Jumping". A name without "State"
        // makes IndexOf return -1, and Remove then throws.
        return str.Remove(str.IndexOf("State", System.StringComparison.Ordinal), 5);
    }

    public void SetCurrentInteractable(IInteractableAction action)
    {
        currentInteractable = action;
        action.getAttachedItem();
    }
}
