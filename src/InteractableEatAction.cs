/*
 * Eating variant of an interactable. It puts the player into the eat state, consumes or shrinks
 * the object over the interaction time, shows an activity message with the item name, and returns
 * the player to the previous state on completion.
 */
using System.Collections;
using UnityEngine;
public class InteractableEatAction : InteractableBaseAction
{
    private Consumer _consumer;

    public override void OnInteractionStarted(Player player)
    {
        player.PlayerStateMachine.ChangeState(player.eat);

        // With a Consumer component, Consume runs four times, once per quarter of interactionTime;
        // an interactionTime of 2 gives a call every 0.5 seconds. Without one, the object scales
        // to zero over the full time after a 0.2 second delay.
        this._consumer = this.gameObject.GetComponent<Consumer>();

        if(InteractableItem != null)
        {
            if(this._consumer != null)
            {
                this.StartCoroutine(this.ConsumeEatable(InteractableItem.interactionTime / 4));
            } else
            {
                LeanTween.scale(gameObject, Vector3.zero, InteractableItem.interactionTime).setDelay(0.2f).setEaseInOutExpo();
            }

            HUDActivityManager.Instance.SetActivity("Sylar hat " + InteractableItem.name + " gefunden. Nom nom nom...");
        }

        base.OnInteractionStarted(player);
    }

    IEnumerator ConsumeEatable(float wait)
    {
        for (int i = 0; i < 4; i++)
        {
            yield return RenriMexUtils.Wait(wait);
            this._consumer.Consume();
        }
    }

    public override void OnInteractionCompleted()
    {
        base.OnInteractionCompleted();
        // Depends on the player that base.OnInteractionStarted stored when the interaction began.
        this.player.PlayerStateMachine.ReturnToPreviousState();
    }
}
