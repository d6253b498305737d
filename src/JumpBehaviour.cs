using UnityEngine;

/// <summary>
/// This behavior signals when a "jump" has taken place.
///
/// Attach it to the "Jump" state, and wire its events to the jump animator
/// script.
///
/// When the OnStateEnter happens, the jump has started.
/// When the OnStateUpdate fires, the current state info is passed on
/// every frame while the jump is in progress.
/// </summary>
public class JumpBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// Listeners should use += on these delegate fields; plain assignment replaces whatever was
    /// wired before.
    /// </summary>
    public delegate void JumpBehaviourAnimationEvent(AnimatorStateInfo stateInfo);

    public JumpBehaviourAnimationEvent onEntered;
    public JumpBehaviourAnimationEvent onMoved;
    public JumpBehaviourAnimationEvent onExited;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        onEntered?.Invoke(stateInfo);
    }

    /// <summary>
    /// Fires on every animator update while the Jump state is active, so onMoved listeners run once
    /// per frame and should stay cheap.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        onMoved?.Invoke(stateInfo);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        onExited?.Invoke(stateInfo);
    }
}
