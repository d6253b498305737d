/*
 * Stores the first instance of the component in a static Instance and keeps it across scene loads.
 */
using UnityEngine;

public class EditorBasedSingleton<T> : MonoBehaviour where T : Component
{
    public static T Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this as T;
            DontDestroyOnLoad(this);
        }
        else
        {
            // Any later duplicate destroys its whole GameObject.
            Destroy(gameObject);
        }
    }
}
