/*
 * Pickup variant of an interactable. It plays the pickup sound on completion and shrinks the
 * object over 0.33 seconds before the base disables it.
 */
using UnityEngine;

public class InteractablePickupAction : InteractableBaseAction
{
    /// <summary>
    /// Replaces the base hook instead of calling it, so the sound plays once.
    /// </summary>
    public override void OnInteractionCompleted()
    {
        if (InteractableItem != null)
        {
            AudioManager.Instance.playSound(InteractableItem.pickupAudio);
        }
    }

    public override void DestroyInteractable()
    {
        LeanTween.scale(gameObject, Vector3.zero, 0.33f)
            .setFrom(Vector3.one)
            .setEase(LeanTweenType.easeOutCubic)
            .setOnComplete(_ => base.DestroyInteractable());
    }
}
