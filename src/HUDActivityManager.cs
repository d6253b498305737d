/*
 * Keeps one HUD text line in step with the player's movement by listening to waypoint and
 * interactable-selection events from Start until the object is destroyed. A new waypoint sets a
 * flag and shows a walking message; reaching it clears both. Selecting an interactable with an
 * attached item names that item, and otherwise the text depends on whether a waypoint is still
 * pending. Other states also call SetActivity directly, and a null text becomes empty.
 */
using TMPro;
using UnityEngine;

public class HUDActivityManager : Singleton<HUDActivityManager>
{
    [SerializeField] private TextMeshProUGUI _currentActivityField;
    /// <summary>
    /// True from a WayPointAddedEvent until the next WayPointReachedEvent.
    /// </summary>
    private bool _hasWaypoint;

    void Start()
    {
        EventManager.AddListener<WayPointAddedEvent>(OnWaypointAdded);
        EventManager.AddListener<WayPointReachedEvent>(OnWaypointReached);

        EventManager.AddListener<InteractableSelectedEvent>(OnInteractableSelected);
        
        ClearActivity();
    }

    private void OnDestroy()
    {
        EventManager.RemoveListener<WayPointAddedEvent>(OnWaypointAdded);
        EventManager.RemoveListener<WayPointReachedEvent>(OnWaypointReached);
        
        EventManager.RemoveListener<InteractableSelectedEvent>(OnInteractableSelected);
    }

    public void SetActivity(string text)
    {
        if (_currentActivityField == null)
            return;
        
        if (text == null)
            text = "";
        
        _currentActivityField.text = text;
    }
    public void ClearActivity()
    {
        SetActivity("");
    }

    private void OnInteractableSelected(InteractableSelectedEvent obj)
    {
        if (obj.interactable != null && obj.interactable.getAttachedItem() != null)
        {
            SetActivity("Sylar ist unterwegs zu " + obj.interactable.getAttachedItem().name);
        } 
        else if (_hasWaypoint)
        {
            SetActivity("Sylar ist unterwegs");
        }
        else
        {
            ClearActivity();
        }

    }
    private void OnWaypointAdded(WayPointAddedEvent obj)
    {
        _hasWaypoint = true;
        SetActivity("Sylar ist unterwegs");
    }

    private void OnWaypointReached(WayPointReachedEvent obj)
    {
        _hasWaypoint = false;
        ClearActivity();
    }
    
}
