/*
 * Pickup spawner that marks each successfully placed item as constantly selected through its
 * InteractablePickupAction, when the object has one.
 */
using UnityEngine;

public class PointPickupItemSpawner : BaseItemSpawner<InteractablePickupAction>
{
    public override void OnAfterSpawn(PoolableObject spawnedObject) {
        base.OnAfterSpawn(spawnedObject);

        InteractablePickupAction pickupAction = spawnedObject.GetComponent<InteractablePickupAction>();
        if (pickupAction != null)
        {
            pickupAction.markAsConstantlySelected();
        }
    }
}
