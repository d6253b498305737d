/*
 * Returns itself to its owning pool whenever it is disabled; objects without a pool do nothing.
 */
using UnityEngine;

public class PoolableObject : MonoBehaviour
{
    public InteractablePool Parent;

    public virtual void OnDisable()
    {
        if (Parent != null)
        {
            Parent.ReturnObjectToPool(this);
        }
    }
}
