/*
 * Keeps a capped number of pooled interactable items in the scene by spawning a random item type
 * at a random NavMesh point after a random wait. Awake builds one object pool and one particle
 * pool per item definition, and Start launches an endless coroutine. Each tick that finds room in
 * the scene and a free object of the chosen type starts a separate spawn coroutine. That coroutine
 * reuses or adds the action component of type T, initialises it, places and rotates the object,
 * plays the definition's spawn effect and then calls the OnAfterSpawn hook that subclasses
 * override.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseItemSpawner<T> : Singleton<BaseItemSpawner<T>> where T: InteractableBaseAction
{
    [Header("Items")]
    [SerializeField]
    protected InteractableSO[] itemDefinitions;

    [Header("Spawn (Seconds)")]
    [SerializeField]
    protected float minimimSpawnTime;

    [SerializeField]
    protected float maximumSpawnTime;

    [SerializeField]
    protected int maxItemsPerType = 3;

    [SerializeField]
    protected int maxItemsInScene = 5;

    /// <summary>
    /// Both dictionaries are keyed by definition asset and filled in Awake, so the same definition
    /// listed twice in itemDefinitions makes Add throw; each pool is sized to maxItemsPerType.
    /// </summary>
    private Dictionary<InteractableSO, InteractablePool> itemPool = new Dictionary<InteractableSO, InteractablePool>();
    private Dictionary<InteractableSO, ParticlePool> particlePool = new Dictionary<InteractableSO, ParticlePool>();        

    private void Awake()
    {
        for (int i = 0; i < itemDefinitions.Length; i++)
        {
            itemPool.Add(itemDefinitions[i], InteractablePool.CreateInstance(itemDefinitions[i], maxItemsPerType));
            particlePool.Add(itemDefinitions[i], new ParticlePool(itemDefinitions[i].spawnEffect, maxItemsPerType));
        }
    }

    private void Start()
    {
        SpawnItems();
    }

    public void SpawnItems()
    {
        StartCoroutine(createAllItemsOverTime());
    }

    public void SpawnItem(InteractableSO itemToSpawn)
    {
        StartCoroutine(createNewItem(itemToSpawn));
    }

    private bool _skipSpawnDelay = true;
    /// <summary>
    /// The flag lets the very first iteration spawn right after Start; later iterations first wait
    /// a random time, e.g. between 2 and 5 seconds when the spawn fields are 2 and 5.
    /// </summary>
    private IEnumerator createAllItemsOverTime() {
        while (true) {
            if (!_skipSpawnDelay)
            {
                float waitTime = Random.Range(minimimSpawnTime, maximumSpawnTime);
                yield return RenriMexUtils.Wait(waitTime);
            }
            _skipSpawnDelay = false;
            
            // The cap counts active items across every pool; a skipped tick still waits a full
            // random delay before it tries again.
            if (getActiveItemCount() < maxItemsInScene)
            {
                // The integer overload of Random.Range excludes the upper bound, so the index
                // stays within the array.
                int itemType = Random.Range(0, itemDefinitions.Length);
                InteractableSO item = itemDefinitions[itemType];

                // If the chosen type's pool has no free object, this tick spawns nothing and no
                // other type is tried.
                if (itemPool[item].hasFreeItem()) {
                    SpawnItem(item);
                }
            }            

            yield return null;
        }
    }
    
    private IEnumerator createNewItem(InteractableSO itemToSpawn) {
        PoolableObject newObject = null;
        // Checked again here because SpawnItem is public and can be called without the loop's
        // check.
        if (itemPool[itemToSpawn].hasFreeItem()) {
            newObject = itemPool[itemToSpawn].GetObject();
        }
        
        // create item
        if (newObject != null)
        {
            // A pooled object keeps its component from an earlier spawn, so the component is added
            // only the first time.
            T action = newObject.gameObject.GetComponent<T>();
            if (action == null) {
                action = newObject.gameObject.AddComponent<T>();
            }
            if (action != null) {
                action.Init(itemToSpawn, true);
            }
            
            Vector3 position = Singleton<NavMeshUtils>.Instance.GetRandomPointOnNavMesh();
            // Vector3.zero is treated as "no point found", and the fetched object is deactivated
            // rather than left unplaced.
            if (position != Vector3.zero) {
                newObject.transform.localScale = Vector3.one * itemToSpawn.defaultScale;
                newObject.transform.position = position;
                // The yaw is a whole number of degrees from 0 to 359 about the up axis.
                newObject.transform.rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up);                
                playParticle(itemToSpawn, position);
                OnAfterSpawn(newObject);
            } else {
                newObject.gameObject.SetActive(false);
            }                        
        }
        else {
            Debug.LogError(string.Format("Unable to fetch prefab of type {0} from object pool. Out of objects?", itemToSpawn));
        }

        // All work happens before this single yield, so the spawn finishes in the frame it starts.
        yield return null;
    }

    /// <summary>
    /// Called only after the object was placed, never for the deactivated no-point case.
    /// </summary>
    public virtual void OnAfterSpawn(PoolableObject spawnedObject) {        
    }

    public int getActiveItemCount()
    {
        int i = 0;
        foreach (InteractablePool pool in itemPool.Values)
        {
            i += pool.getActiveItemCount();
        }
        return i;
    }

    private void playParticle(InteractableSO item, Vector3 particlePos) {
        ParticleSystem partSys = particlePool[item].getParticle();
        if (partSys != null)
        {
            // A reused particle system that is still playing is stopped first, so Play restarts it
            // at the new position.
            if (partSys.isPlaying) {
                partSys.Stop();
            }
            
            partSys.transform.position = particlePos;
            partSys.Play();
        }
    }
}
