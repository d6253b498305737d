/*
 * Sleep variant of an interactable. It puts the player into the sleep state on start and keeps the
 * base completion behaviour.
 */
using UnityEngine;

public class InteractableSleepAction : InteractableBaseAction
{
    public override void OnInteractionStarted(Player player)
    {
        player.PlayerStateMachine.ChangeState(player.sleep);
        base.OnInteractionStarted(player);
    }

    public override void OnInteractionCompleted()
    {
        base.OnInteractionCompleted();
    }
}
