/// <summary>
/// One value per item action: eat, play, sleep and point pickup.
/// </summary>
public enum InteractableType
{
    EAT,
    PLAY,
    SLEEP,
    PICKUP
}
