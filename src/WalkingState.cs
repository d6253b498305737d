/*
 * Drives the walking animation from the NavMeshAgent's desired velocity, and hands control to the
 * jumping state at an off-mesh link or to idle at the destination. The agent moves the player;
 * this state only turns the body further and feeds forward and turn values to the animator.
 */
using UnityEngine;

public class WalkingState : InteractableAgentState
{
    private float _movementForward;
    private float _movementTurn;
    private Vector3 _groundNormal;

    public WalkingState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine,
        animator)
    {
        player.agent.autoTraverseOffMeshLink = false;
        statsChangeModifier.Add(PlayerStatType.ENERGY, 1f);
        statsChangeModifier.Add(PlayerStatType.HUNGER, 1f);
    }

    public override void Exit()
    {
        base.Exit();
        animator.SetFloat(Singleton<GameAssetHelper>.Instance.animationHash_playerWalkForward, 0f);
        animator.SetFloat(Singleton<GameAssetHelper>.Instance.animationHash_playerWalkTurn, 0f);
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerWalkOnGround, true);
    }

    public override void LogicUpdate()
    {
        base.LogicUpdate();

        // The link check runs first, so a path that crosses a link jumps before arrival is tested.
        if (player.agent.isOnOffMeshLink)
        {
            stateMachine.ChangeState(player.jumping);
            return;
        }
        
        if (hasAgentReachedTarget())
        {
            player.StopAgent();
            stateMachine.ChangeState(player.idle);
            return;
        }

        Move(player.agent.desiredVelocity);
    }

    void Move(Vector3 move)
    {
        if (move.magnitude > 1f)
            move.Normalize();

        move = player.transform.InverseTransformDirection(move);
        move = Vector3.ProjectOnPlane(move, _groundNormal);
        // Turn is the angle of the local move direction: moving 45 degrees to the right gives
        // about 0.785 rad, and straight back gives pi.
        _movementTurn = Mathf.Atan2(move.x, move.z);
        _movementForward = move.z;

        ApplyExtraTurnRotation();
        UpdateAnimator(move);
    }

    void UpdateAnimator(Vector3 move)
    {
        animator.SetFloat(Singleton<GameAssetHelper>.Instance.animationHash_playerWalkForward, _movementForward, 0.2f, Time.deltaTime);
        animator.SetFloat(Singleton<GameAssetHelper>.Instance.animationHash_playerWalkTurn, _movementTurn, 0.1f, Time.deltaTime);
        animator.SetBool(Singleton<GameAssetHelper>.Instance.animationHash_playerWalkOnGround, true);
    }

    void ApplyExtraTurnRotation()
    {
        // Turn speed blends from the stationary value to the moving value as forward grows; a
        // forward of 0.5 gives the midpoint, and Lerp clamps any negative forward to the
        // stationary speed.
        float turnSpeed = Mathf.Lerp(player.movementStationaryTurnSpeed, player.movementTurningSpeed, _movementForward);
        player.transform.Rotate(0, _movementTurn * turnSpeed * Time.deltaTime, 0);
    }
}
