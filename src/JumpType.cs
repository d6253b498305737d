/// <summary>
/// JUMP goes uphill, DROP downhill.
/// </summary>
public enum JumpType
{
    JUMP,
    DROP
}
