using UnityEngine;

/// <summary>
/// A jump is defined as an arc interpolation between a start and end point. The jump height is a value
/// between the defined minimum and maximum values. The total duration of the jump is a defined amount of time, since
/// the jump originates and lands, depending on where the character is.
/// </summary>
[CreateAssetMenu(menuName = "_RenriMex/Scriptable/Jump Definition")]
public class JumpSO : ScriptableObject
{
    /// <summary>
    /// Hides the inherited Object.name; access through an Object reference returns the asset name
    /// instead.
    /// </summary>
    public string name;

    // The value added along the y axis of the character's location at peak height. The height is between
    // these two values at random.
    public float heightMin;
    /// <summary>
    /// Nothing here checks that heightMin is at most heightMax; both are stored as authored.
    /// </summary>
    public float heightMax;

    public float jumpDuration;
    public float jumpDelay;

    // The curve of the jump. This is primarily used for the animation. A "uphill" jump will have a different
    // animation curve than a "downhill" one. The curve itself is between 0 and 1.
    public AnimationCurve jumpCurve;

    /// <summary>
    /// Uphill: Traveling towards a higher elevation.
    /// Downhill: Traveling towards a lower elevation.
    /// </summary>
    public JumpType jumpType;
}
