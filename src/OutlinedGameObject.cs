using UnityEngine;

/// <summary>
/// Base for objects that show the outline of their OutlineSO (width and colour) while highlighted and
/// none otherwise. OutlineWidth and OutlineColor hold what is shown.
/// </summary>
public abstract class OutlinedGameObject : MonoBehaviour
{
    [SerializeField] private OutlineSO _outlineSO;
    private bool _isHighlighted;

    public OutlineSO OutlineSO
    {
        get { return _outlineSO; }
        set
        {
            _outlineSO = value;
            UpdateOutline();
        }
    }

    public bool IsHighlighted
    {
        get { return _isHighlighted; }
        set
        {
            _isHighlighted = value;
            UpdateOutline();
        }
    }

    public float OutlineWidth { get; private set; }
    public Color OutlineColor { get; private set; }

    /// <summary>
    /// Starts with no outline shown.
    /// </summary>
    public void PrepareOutline()
    {
        OutlineWidth = 0f;
        OutlineColor = Color.clear;
    }

    public void UpdateOutline()
    {
        bool isShown = _isHighlighted && _outlineSO != null;
        OutlineWidth = isShown ? _outlineSO.width : 0f;
        OutlineColor = isShown ? _outlineSO.color : Color.clear;
    }
}
