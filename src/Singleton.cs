/*
 * Generic lazy singleton: Instance finds an existing T in the scene and logs an error if several
 * exist. If none exists, it creates a hidden, unsaved GameObject carrying a new T.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Component
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                var instances = FindObjectsOfType(typeof(T)) as T[];
                if (instances.Length != 0)
                    _instance = instances[0];
                if (instances.Length > 1)
                {
                    Debug.LogError("There is more than one " + typeof(T).Name + " in the scene.");
                }

                if (_instance == null)
                {
                    var obj = new GameObject();
                    obj.hideFlags = HideFlags.HideAndDontSave;
                    _instance = obj.AddComponent<T>();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Clears the cache only when the destroyed object is the cached one, so the next Instance
    /// access searches again.
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
