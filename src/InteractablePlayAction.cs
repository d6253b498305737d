/*
 * Play variant of an interactable. It puts the player into the play state, shows an activity
 * message with the item name, sends the player to idle on completion, and shrinks the object over
 * one second before disabling it.
 */
using UnityEngine;

public class InteractablePlayAction : InteractableBaseAction
{
    public override void OnInteractionStarted(Player player)
    {
        player.PlayerStateMachine.ChangeState(player.play);
        base.OnInteractionStarted(player);

        if (InteractableItem != null)
        {
            HUDActivityManager.Instance.SetActivity("Sylar spielt mit " + InteractableItem.name);
        }
    }

    public override void OnInteractionCompleted()
    {
        base.OnInteractionCompleted();
        // Switches to idle instead of the previous state, using the player stored by the base
        // start hook.
        player.PlayerStateMachine.ChangeState(player.idle);
    }

    public override void DestroyInteractable()
    {
        LeanTween.scale(gameObject, Vector3.zero, 1)
            .setEaseInOutCirc()
            .setOnComplete(() => base.DestroyInteractable());
    }
}
