using UnityEngine;

/// <summary>
/// This behavior reports animation state events, such as entering
/// and exiting a state.
///
/// Attach this component to a state in the animator component of an object.
/// Create a script that listens for this events and wire them into this script
/// to take action in the game when the animation game reaches this point.
/// </summary>
public class AnimationEventBehaviour : StateMachineBehaviour
{
    /// <summary>
    /// The events are public delegate fields, so assigning with = replaces any earlier listener;
    /// listeners should use += to add themselves.
    /// </summary>
    public delegate void StateMachineBehaviourEvent(AnimatorStateInfo stateInfo);

    // At these times of the animation, an event will be fired to indicate
    // that you need to take an appropriate action.
    public StateMachineBehaviourEvent onEntered;
    public StateMachineBehaviourEvent onExited;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The null-conditional call lets the state run with no listener wired.
        onEntered?.Invoke(stateInfo);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        onExited?.Invoke(stateInfo);
    }
}
