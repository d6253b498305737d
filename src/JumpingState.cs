/*
 * Moves the player across an off-mesh link by hand instead of letting the NavMeshAgent traverse
 * it. Enter reads the link's endpoints, picks a jump definition by height difference, faces the
 * landing point and triggers a jump or drop animation. When a JumpBehaviour reports that its
 * animator state has been entered, a coroutine moves the transform along a straight line plus the
 * definition's height curve. handleJumpEnded completes the link and returns to the previous state.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class JumpingState : State
{
    private NavMeshAgent agent;
    private JumpBehaviour[] jumpBehaviours;
    private Vector3 _startPosition = Vector3.zero;
    private Vector3 _endPosition = Vector3.zero;
    private Vector3 _previousAgentDestination;
    private float _jumpHeight;
    private float _jumpWidth;
    private JumpSO _jump;
    private Coroutine _jumpCoroutine;
    private float _animationLength = 0f;
    private bool _jumpHandlingCompleted;
    private OffMeshLink _offMeshLink;

    public JumpingState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine,
        animator)
    {
        agent = player.agent;
        // With automatic traversal off, the agent halts on a link, so the walking state can see
        // isOnOffMeshLink and switch here.
        agent.autoTraverseOffMeshLink = false;
        // Every JumpBehaviour on the animator starts the movement coroutine when its state is
        // entered; OnDestroy removes these handlers again.
        jumpBehaviours = animator.GetBehaviours<JumpBehaviour>();
        if (jumpBehaviours != null)
            Array.ForEach(jumpBehaviours,
                behaviour => { behaviour.onEntered += OnJumpAnimationStarted; });

        statsChangeModifier.Add(PlayerStatType.ENERGY, 3f);
        statsChangeModifier.Add(PlayerStatType.HUNGER, 2f);
    }

    public override void Enter()
    {
        base.Enter();
        agent = player.agent;
        _previousAgentDestination = agent.destination;

        var linkData = agent.currentOffMeshLinkData;
        _offMeshLink = linkData.offMeshLink;
        // The link's points lie on the navmesh, so baseOffset is added to both to keep the
        // transform at the agent's usual height.
        _startPosition = linkData.startPos + Vector3.up * agent.baseOffset;
        _endPosition = linkData.endPos + Vector3.up * agent.baseOffset;

        // Height is signed, so a drop is negative: a start y of 2 and an end y of 0.5 give -1.5.
        // Width is the straight 3D distance.
        _jumpHeight = _endPosition.y - _startPosition.y;
        _jumpWidth = Vector3.Distance(_endPosition, _startPosition);
        _jump = null;

        // Each range excludes its minimum and includes its maximum; if ranges overlap, the last
        // matching definition in the array wins.
        Array.ForEach(player.jumpDefinitions, jumpDefinition =>
        {
            if (jumpDefinition.heightMin < _jumpHeight && _jumpHeight <= jumpDefinition.heightMax)
                _jump = jumpDefinition;
        });

        _jumpHandlingCompleted = false;

        LookAtTarget();

        // With no definition for this height, no animation plays and handleJumpEnded completes the
        // link at once.
        if (_jump != null)
        {
            animator.SetFloat(Singleton<GameAssetHelper>.Instance.animationHash_playerJumpHeight, _jumpHeight);
            animator.SetFloat(Singleton<GameAssetHelper>.Instance.animationHash_playerJumpLength, _jumpWidth);
            animator.SetTrigger(JumpType.JUMP.Equals(_jump.jumpType) ? Singleton<GameAssetHelper>.Instance.animationHash_playerJumpStart : Singleton<GameAssetHelper>.Instance.animationHash_playerDropStart);
        }
        else
            handleJumpEnded();
    }

    public override void Exit()
    {
        // Prevents a second completion when the jump has already finished, for example when
        // handleJumpEnded itself caused this Exit through ReturnToPreviousState.
        if (!_jumpHandlingCompleted)
            handleJumpEnded();

        _startPosition = Vector3.zero;
        _endPosition = Vector3.zero;
        _jump = null;

        base.Exit();
    }

    public override void OnDestroy()
    {
        if (jumpBehaviours != null)
            Array.ForEach(jumpBehaviours, behaviour =>
            {
                try
                {
                    behaviour.onEntered -= OnJumpAnimationStarted;
                }
                catch
                {
                    // ignored
                }
            });

        base.OnDestroy();
    }

    private void LookAtTarget()
    {
        var lookAtNextTargetDirection = (_endPosition - player.transform.position);
        // A 360 radian step turns forward fully onto the direction, including its vertical part,
        // so the player can also pitch toward a higher or lower end.
        var lookAtNextTargetNormalized = Vector3.RotateTowards(player.transform.forward, lookAtNextTargetDirection, 360f, 0f);

        Debug.DrawRay(player.transform.position, lookAtNextTargetNormalized, Color.red);
        player.transform.rotation = Quaternion.LookRotation(lookAtNextTargetNormalized);
    }

    private void OnJumpAnimationStarted(AnimatorStateInfo stateInfo)
    {
        _animationLength = stateInfo.length;
        // The coroutine runs on the player because this state is a plain class; the stored handle
        // lets handleJumpEnded stop it early.
        _jumpCoroutine = player.StartCoroutine(SimulateJumpCurve());
    }

    private IEnumerator SimulateJumpCurve()
    {
        var normalizedTime = 0f;
        // A zero duration is replaced by 0.75 on the definition object itself, so later jumps with
        // the same definition also use 0.75.
        _jump.jumpDuration = _jump.jumpDuration == 0f ? 0.75f : _jump.jumpDuration;

        while (normalizedTime < 1)
        {
            var yOffset = _jump.jumpCurve.Evaluate(normalizedTime);
            player.transform.position =
                Vector3.Lerp(_startPosition, _endPosition, normalizedTime) + yOffset * Vector3.up;

            // Progress advances by frame time divided by duration: at 60 fps and 0.75 s, each
            // frame adds about 0.022, so the loop runs about 45 frames.
            normalizedTime += Time.deltaTime / _jump.jumpDuration;

            yield return null;
        }

        handleJumpEnded();
    }

    private void handleJumpEnded()
    {
        if (_jumpCoroutine != null)
        {
            player.StopCoroutine(_jumpCoroutine);
            _jumpCoroutine = null;
        }

        animator.SetFloat(Singleton<GameAssetHelper>.Instance.animationHash_playerJumpHeight, 0);
        animator.SetFloat(Singleton<GameAssetHelper>.Instance.animationHash_playerJumpLength, 0);
        if (_jump != null)
            animator.SetTrigger(JumpType.JUMP.Equals(_jump.jumpType) ? Singleton<GameAssetHelper>.Instance.animationHash_playerJumpEnd : Singleton<GameAssetHelper>.Instance.animationHash_playerDropEnd);

        agent.CompleteOffMeshLink();
        _jumpHandlingCompleted = true;

        // Control returns to whatever state switched here, such as the walking state.
        stateMachine.ReturnToPreviousState();
    }

    public bool isNewNavMeshLink(OffMeshLink newLink)
    {
        return newLink != _offMeshLink;
    }

    public override void DrawGizmos()
    {
        base.DrawGizmos();

        if (_startPosition != Vector3.zero)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(_startPosition, 0.05f);
        }

        if (_endPosition != Vector3.zero)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(_endPosition, 0.05f);
        }

        if (_previousAgentDestination != Vector3.zero)
        {
            Gizmos.color = Color.gray;
            Gizmos.DrawWireSphere(_previousAgentDestination, 0.2f);
        }
    }
}
