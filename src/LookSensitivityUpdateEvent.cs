/// <summary>
/// An event that carries a new look-sensitivity value to its listeners.
/// </summary>
public class LookSensitivityUpdateEvent : GameEvent
{
    public float Value;
}
