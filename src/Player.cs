/*
 * Player component that owns the NavMeshAgent, both cameras, the animators and one instance of
 * each state. Start registers the stat assets with PlayerStats and builds the states around one
 * shared StateMachine, starting in idle-sit. Update runs input and logic of the current state, and
 * FixedUpdate runs physics and stat updates. A GameOverEvent forces the game-over state with its
 * forfeit flag. The states call back into FocusPlayer, StopAgent, TeleportTo and FadeOutScreen.
 */
using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;

public class Player : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    public NavMeshAgent agent;

    [SerializeField]
    public GameObject agentTarget;
    
    [Space(10)]
    [SerializeField]
    public CinemachineVirtualCamera topDownCamera;
    
    [SerializeField]
    public CinemachineVirtualCamera focusCamera;

    [Space(10)]
    [SerializeField]
    public Animator animator;

    [SerializeField]
    public Animator sceneAnimator;

    [Header("PlayerStats")]
    [SerializeField]
    public PlayerStatSO[] stats;

    [Header("Interaction")]
    [SerializeField]
    public float maxClickDistance = 0.25f;

    [Header("Movement")]
    [SerializeField]
    public float movementTurningSpeed = 360f;
    [SerializeField]
    public float movementStationaryTurnSpeed = 180f;
    [SerializeField]
    public float movementAnimSpeedMultiplier = 1f;

    [Header("Jumping")]
    [SerializeField]
    public JumpSO[] jumpDefinitions;

    [Header("Idle")]
    [SerializeField]
    public float idleToSitTime = 5f;

    public StateMachine PlayerStateMachine;

    public IdleState idle;
    public IdleSitState idleSit;
    
    public WalkingState walking;
    public JumpingState jumping;
    public TeleportState teleport;

    public EatState eat;
    public SleepState sleep;
    public PlayState play;

    public GameOverState gameOver;

    void Start()
    {
        EventManager.AddListener<GameOverEvent>(OnGameOver);
        
        if (agent == null) {
            agent = GetComponent<NavMeshAgent>();
        }

        if (animator == null) {
            animator = GetComponent<Animator>();
        }

        // Each stat asset is registered by type, and two assets with the same type make initStat
        // throw.
        Array.ForEach(stats, (stat) => {
            Singleton<PlayerStats>.Instance.initStat(stat);
        });

        PlayerStateMachine = new StateMachine();

        idle = new IdleState(this, PlayerStateMachine, animator);
        idleSit = new IdleSitState(this, PlayerStateMachine, animator);
        walking = new WalkingState(this, PlayerStateMachine, animator);
        jumping = new JumpingState(this, PlayerStateMachine, animator);
        teleport = new TeleportState(this, PlayerStateMachine, animator);
        eat = new EatState(this, PlayerStateMachine, animator);
        sleep = new SleepState(this, PlayerStateMachine, animator);
        play = new PlayState(this, PlayerStateMachine, animator);
        gameOver = new GameOverState(this, PlayerStateMachine, animator);

        // Starting in idle-sit means the run timer only begins after the first click.
        PlayerStateMachine.Initialize(idleSit);
    }

    void Update()
    {
        // Input is handled before logic, so a state change from input already applies to this
        // frame's LogicUpdate.
        PlayerStateMachine.CurrentState.HandleInput();
        PlayerStateMachine.CurrentState.LogicUpdate();
    }

    void FixedUpdate()
    {
        PlayerStateMachine.CurrentState.PhysicsUpdate();
        PlayerStateMachine.CurrentState.StatsUpdate();  // also called in fixed mode for consistency reasons (avoid fps-based buggy behaviour)
    }

    void OnDestroy()
    {
        EventManager.RemoveListener<GameOverEvent>(OnGameOver);
        // All nine states get OnDestroy, in a different order from construction.
        idle.OnDestroy();
        idleSit.OnDestroy();
        walking.OnDestroy();
        jumping.OnDestroy();
        teleport.OnDestroy();
        sleep.OnDestroy();
        eat.OnDestroy();
        play.OnDestroy();
        gameOver.OnDestroy();
    }

    private void OnGameOver(GameOverEvent obj)
    {
        // The flag is set before ChangeState because GameOverState.Enter reads it.
        gameOver.SetForfeit(obj.isForfeit);
        PlayerStateMachine.ChangeState(gameOver);
    }

    void OnDrawGizmos()
    {
        if (PlayerStateMachine != null && PlayerStateMachine.CurrentState != null) {
            PlayerStateMachine.CurrentState?.DrawGizmos();
        }
    }

    public void FocusPlayer(bool isFocused)
    {
        bool hasSwitched = false;
        if (focusCamera != null) {
            // Focused gives the focus camera priority 1 and the top-down camera 0; unfocused swaps
            // them.
            focusCamera.Priority = isFocused ? 1 : 0;
            hasSwitched = true;
        }

        if (topDownCamera != null) {
            topDownCamera.Priority = isFocused ? 0 : 1;
            hasSwitched = true;
        }

        // The event fires if at least one camera was assigned, even if only one of them was
        // switched.
        if (hasSwitched)
        {
            EventManager.Broadcast(new PlayerFocusedEvent(isFocused));
        }
    }

    public void TeleportTo(Transform targetPosition, string targetName) {
        // The target is stored before the state change so it is already set when the teleport
        // state is entered.
        teleport.SetTarget(targetPosition, targetName);
        PlayerStateMachine.ChangeState(teleport);
    }

    public void FadeOutScreen(bool isFadedOut) {
        sceneAnimator.SetBool("InnerSceneFade", isFadedOut);
    }

    public void StopAgent()
    {
        // Setting the destination to the current position clears the pending path; the
        // WayPointReachedEvent then carries that position.
        agent.SetDestination(transform.position);
        agent.isStopped = true;
        agentTarget.SetActive(false);

        EventManager.Broadcast(new WayPointReachedEvent()
        {
            destination = agent.destination
        });
    }
}
