/// <summary>
/// One stat change an item applies: the stat type and the amount added.
/// </summary>
[System.Serializable]
public class InteractableStatModifier
{
    public PlayerStatType type;
    public float changeValue;
}
