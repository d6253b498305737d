/*
 * Base for states in which a click or touch moves the player. A ray from the camera finds the
 * clicked point, which is snapped to the NavMesh and set as the agent's destination with a visible
 * target marker and a WayPointAddedEvent. The interactable under the click, if any, becomes the
 * selection stored in GameProgressManager.ActiveInteractable and announced with
 * InteractableSelectedEvent.
 */
using UnityEngine;
using UnityEngine.AI;

public class InteractableAgentState : State
{    
    public InteractableAgentState(Player player, StateMachine stateMachine, Animator animator) : base(player, stateMachine, animator)
    {
    }

    public override void BindInput()
    {
        Singleton<PlayerInputManager>.Instance.OnScreenClicked += OnScreenClicked;
        Singleton<TouchInputManager>.Instance.OnScreenTouched += OnScreenClicked;
        base.BindInput();
    }

    public override void UnbindInput()
    {
        Singleton<PlayerInputManager>.Instance.OnScreenClicked -= OnScreenClicked;
        Singleton<TouchInputManager>.Instance.OnScreenTouched -= OnScreenClicked;
        base.UnbindInput();
    }

    private void OnScreenClicked(Vector3 screenPosition) {        
        if (RenriMexUtils.IsPointerOverUIElement()) {
            return;
        }

        Ray cameraRay = RenriMexUtils.getCamera().ScreenPointToRay(screenPosition);
        RaycastHit hit;
        // If the ray hits nothing, neither the destination nor the selection changes.
        if (Physics.Raycast(cameraRay, out hit))
        {
            IInteractableAction interactable = null;
            if (hit.collider != null) {
                interactable = hit.collider.gameObject.GetComponent<IInteractableAction>();
            }

            // The hit point is snapped to the nearest NavMesh point within maxClickDistance; if
            // none is found but an interactable was hit, the agent heads for that object's
            // position, otherwise the destination stays as it was.
            if (NavMesh.SamplePosition(hit.point, out NavMeshHit navHit, player.maxClickDistance, NavMesh.AllAreas)) {
                UpdateAgentTarget(navHit.position);
            } else if (interactable != null) {
                UpdateAgentTarget(hit.collider.gameObject.transform.position);
            }

            // The selection is updated even when the destination is not, so clicking a
            // non-interactable collider clears the current selection.
            updateSelectedInteractable(interactable);
        }
    }

    private void UpdateAgentTarget(Vector3 position) {
        player.agent.SetDestination(position);
        // Needed because StopAgent and GameOverState set isStopped to true.
        player.agent.isStopped = false;
        updateTargetTracker();

        EventManager.Broadcast(new WayPointAddedEvent()
        {
            destination = position
        });
    }

    public override void DrawGizmos()
    {
        base.DrawGizmos();
    }

    /// <summary>
    /// The previous selection is always deselected first, even if the same object is clicked again
    /// and then reselected; the event fires whenever something was deselected or selected, carrying
    /// null when the selection was cleared.
    /// </summary>
    private void updateSelectedInteractable(IInteractableAction newInteractable)
    {
        bool hasSelectionChanged = false;
        IInteractableAction selectedInteractable = Singleton<GameProgressManager>.Instance.ActiveInteractable;
        if (selectedInteractable != null)
        {
            selectedInteractable.SetSelected(false);
            selectedInteractable = null;
            hasSelectionChanged = true;
        }

        if (newInteractable != null) {
            newInteractable.SetSelected(true);
            selectedInteractable = newInteractable;
            hasSelectionChanged = true;
        }
        
        if (hasSelectionChanged) {
            Singleton<GameProgressManager>.Instance.ActiveInteractable = selectedInteractable;
            EventManager.Broadcast(new InteractableSelectedEvent()
            {
                interactable = selectedInteractable
            });
        }
    }

    protected bool hasAgentReachedTarget() {
        // Arrival means the remaining distance is within the agent's stopping distance; the marker
        // is hidden on arrival and shown at the destination while moving.
        bool hasReached = player.agent.remainingDistance <= player.agent.stoppingDistance;
        if (hasReached && player.agentTarget.activeSelf) {
            player.agentTarget.SetActive(false);
        }
        if (!hasReached && !player.agentTarget.activeSelf)
        {
            player.agentTarget.SetActive(true);
            player.agentTarget.transform.position = player.agent.destination;
        }

        return hasReached;
    }

    private void updateTargetTracker() {
        player.agentTarget.SetActive(true);
        player.agentTarget.transform.position = player.agent.destination;
    }
}
