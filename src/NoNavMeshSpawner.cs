using UnityEngine;

/// <summary>
/// Marks an area, by the bounds of its MeshRenderer, where no item is spawned.
/// </summary>
public class NoNavMeshSpawner : MonoBehaviour
{
}
