/// <summary>
/// An item in the world that the dog can be sent to and use.
/// </summary>
public interface IInteractableAction
{
    /// <summary>
    /// Returns false when the item cannot be selected now.
    /// </summary>
    bool SetSelected(bool value);

    InteractableSO getAttachedItem();
}
