/*
 * Spawner for items whose action component is InteractablePlayAction, using the base spawning
 * unchanged.
 */
using UnityEngine;

public class PlayItemSpawner : BaseItemSpawner<InteractablePlayAction>
{
}
