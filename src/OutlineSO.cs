/*
 * An asset defining an outline's color, default white, and its width, limited to 0–10 in the
 * inspector.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "_RenriMex/Scriptable/Outline")]
public class OutlineSO : ScriptableObject
{
    [SerializeField]
    [Range(0f, 10f)]
    public float width;

    [SerializeField]
    public Color color = Color.white;
}
