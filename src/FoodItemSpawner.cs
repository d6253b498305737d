/*
 * Food spawner that, after each successful placement, resets the spawned object's Consumer
 * component when it has one.
 */
using UnityEngine;

public class FoodItemSpawner : BaseItemSpawner<InteractableEatAction>
{
    public override void OnAfterSpawn(PoolableObject spawnedObject) {
        base.OnAfterSpawn(spawnedObject);

        Consumer consumer = spawnedObject.GetComponent<Consumer>();
        if (consumer != null)
        {
            consumer.Reset();
        }
    }
}
