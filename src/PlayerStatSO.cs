/*
 * An asset defining one player stat: its description and type, current value, bounds, base change
 * per second, visuals, and modifiers that link a stat type to a multiplier curve.
 */
using UnityEngine;

[System.Serializable]
public class PlayerStatModifier
{
    [Tooltip("The linked stat property will be affected by the value of this property.")]
    public PlayerStatType type;
    public AnimationCurve multiplierValue;
}

[CreateAssetMenu(menuName = "_RenriMex/Scriptable/Player Stats")]
public class PlayerStatSO : ScriptableObject
{
    [Header("Data")]
    public string name;
    public string description;
    public PlayerStatType type;

    // current values
    public float value = 100f;

    // definitions
    [Header("Values")]
    public float minValue = 0f;
    public float maxValue = 100f;
    [Range(-2f, 2f)]
    public float changePerSecondBase = -0.05f;

    [Header("Visuals")]
    // visual
    public Sprite icon;
    public Color primaryColor;
    public Gradient fillGradient;
    public Color fillColor;

    [Header("Modifiers")]
    public PlayerStatModifier[] modifiers;
}
