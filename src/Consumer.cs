using UnityEngine;

/// <summary>
/// An eatable made of child parts: each bite hides the next part, and Reset shows them all again.
/// </summary>
public class Consumer : MonoBehaviour
{
    private int _bites;

    public void Consume()
    {
        if (_bites < transform.childCount)
        {
            transform.GetChild(_bites++).gameObject.SetActive(false);
        }
    }

    public void Reset()
    {
        _bites = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
    }
}
