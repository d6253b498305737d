/*
 * On start, instantiates the assigned object numberOfSpawns times at random points from
 * NavMeshUtils and logs each position.
 */
using UnityEngine;

public class TestSpawnObjects : MonoBehaviour
{
    public GameObject objectToSpwan;
    public int numberOfSpawns = 1;

    // Start is called before the first frame update
    void Start()
    {
        // Nothing spawns when no object is assigned. A count of zero or less also spawns nothing.
        if (objectToSpwan == null)
            return;

        for (int i = 0; i < numberOfSpawns; i++)
        {
            Vector3 pos = NavMeshUtils.Instance.GetRandomPointOnNavMesh();
            Instantiate(objectToSpwan, pos, Quaternion.identity);
            Debug.Log("Spawned object at position " + pos);
        }
    }
}
