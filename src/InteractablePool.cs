/*
 * Pre-creates Size copies of an item's model under a newly created parent object and links each
 * copy back to the pool. Objects join the available list only through ReturnObjectToPool, which
 * PoolableObject calls when disabled. Deactivating each instance right after creation therefore
 * fills the list, provided the instance started out active. GetObject hands out and activates the
 * front entry, or returns null when none are free.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractablePool
{
    private PoolableObject Prefab;
    private int Size;
    private List<PoolableObject> AvailableObjectsPool;

    private InteractablePool(PoolableObject Prefab, int Size)
    {
        this.Prefab = Prefab;
        this.Size = Size;

        AvailableObjectsPool = new List<PoolableObject>(Size);
    }

    public static InteractablePool CreateInstance(InteractableSO item, int Size)
    {
        InteractablePool pool = new InteractablePool(item.model, Size);
        var poolGameObject = new GameObject($"{item.model} Pool");
        pool.CreateObjects(poolGameObject, item);
        return pool;
    }
    private void CreateObjects(GameObject parent, InteractableSO item)
    {
        for(int i = 0; i < Size; i++)
        {
            var poolableObject = GameObject.Instantiate(Prefab, Vector3.zero, Quaternion.identity, parent.transform);
            poolableObject.Parent = this;
            poolableObject.gameObject.SetActive(false);
        }
    }

    public PoolableObject GetObject()
    {
        if(AvailableObjectsPool.Count > 0)
        {
            var result = AvailableObjectsPool[0];
            // Takes entries from the front, so objects come back out in the order they were
            // returned.
            AvailableObjectsPool.RemoveAt(0);
            result.gameObject.SetActive(true);
            return result;
        } else
        {
            return null;
        }
    }

    public int getActiveItemCount()
    {
        // Counts objects that are not in the available list; for example, Size 5 with 2 available
        // gives 3.
        return Size - AvailableObjectsPool.Count;
    }

    public bool hasFreeItem()
    {
        return AvailableObjectsPool.Count != 0;
    }

    public void ReturnObjectToPool(PoolableObject Object)
    {
        AvailableObjectsPool.Add(Object);
    }
}
