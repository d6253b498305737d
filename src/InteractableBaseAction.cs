/*
 * Runs an item the player can touch. When a player-tagged collider with a Player component enters
 * the trigger (or collides), and the item is interactable and either selected or set to
 * always-selected, the interaction starts. A coroutine then applies the stat modifiers from the
 * item definition, either all at once or spread across its interaction time. After that it adds
 * points, runs the completion hook, shows popups, and disables the item if it is one-time.
 * Selection, interactability and highlighting are linked through the property setters. Subclasses
 * customise the start, completion and destroy hooks. Update counts down an optional despawn timer.
 */
using System.Collections;
using UnityEngine;

public abstract class InteractableBaseAction : OutlinedGameObject, IInteractableAction
{
    public const string INTERACTABLE_TAG = "Interactable";
    public const string PLAYER_TAG = "Player";
    /// <summary>
    /// Stored by OnInteractionStarted and read by subclass completion hooks, so it stays null until
    /// an interaction has started.
    /// </summary>
    protected Player player;

    [Header("Item definition")]
    [SerializeField] private InteractableSO _interactableSO;

    [Header("Enabled state")]
    [SerializeField] private bool _isAlwaysSelectedOnTrigger;
    [SerializeField] private bool _isSelected;
    [SerializeField] private bool _isInteractable;
    [SerializeField] private bool _shouldDespawn;

    public Coroutine InteractionCoroutine { get; private set; }
    /// <summary>
    /// Update only decrements this while _shouldDespawn is set, and Init sets that flag together
    /// with assigning despawnAfterTime.
    /// </summary>
    [SerializeField] private float _despawnCountdown = 9999;

    #region getter setter methods

    public InteractableSO InteractableItem
    {
        get { 
            return this._interactableSO;
        }
        set {
            this._interactableSO = value;

            // Fills the outline from the definition only when none is assigned yet, so an outline
            // set in the inspector takes priority.
            if(this.OutlineSO == null && value != null)
            {
                this.OutlineSO = value.selectionOutline;
            }
        }
    }

    public bool IsSelected
    {
        get
        {
            return this._isSelected;
        }
        set
        {
            // A non-interactable item cannot be selected, so a true value is forced to false. The
            // highlight still stays on for always-selected items.
            if (!this._isInteractable)
            {
                value = false;
            }

            this._isSelected = value;
            this.IsHighlighted = (value || this._isAlwaysSelectedOnTrigger);
        }
    }

    public bool IsInteractable
    {
        get
        {
            return this._isInteractable;
        }
        set
        {
            this._isInteractable = value;
            // Clearing interactability goes through IsSelected, which also drops the highlight
            // unless the item is always-selected.
            if (!value)
            {
                IsSelected = false;
            }
        }
    }

    #endregion

    #region unity lifecycle methods

    private void Awake()
    {
        PrepareOutline();
        // Reads the serialized fields directly, so items configured as selected or always-selected
        // are highlighted before their first Update.
        if (this.IsSelected || this._isAlwaysSelectedOnTrigger)
        {
            this.IsHighlighted = true;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Routes solid collisions through the trigger handler, so both collider setups follow the
        // same rules.
        OnTriggerEnter(collision.collider);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == PLAYER_TAG)
        {
            Player player = other.GetComponent<Player>();
            if(player != null && this._isInteractable)
            {
                // Interaction needs a Player component, interactability, and selection or the
                // always-selected flag. Any other combination falls through to the log line.
                if(this._isSelected || this._isAlwaysSelectedOnTrigger)
                {
                    this.OnInteractionEntered(player);
                    return;
                }
            }
            Debug.Log("interaction not fulfilled, player? " + (player == null) + " interactable? " + this._isInteractable + ", selected? " + this._isSelected + ", always on trigger" + this._isAlwaysSelectedOnTrigger);
        }
    }

    private void Update()
    {
        this.UpdateOutline();
        // The countdown pauses while the item is selected or non-interactable. For example, with
        // despawnAfterTime 5, five seconds of unselected frames bring it to 0 and
        // DestroyInteractable runs.
        if (this._shouldDespawn && this._isInteractable && !this._isSelected) { 
            this._despawnCountdown -= Time.deltaTime;
        }
        if(this._despawnCountdown <= 0)
        {
            DestroyInteractable();
        }
    }
    #endregion

    #region interaction actions

    public void OnInteractionEntered(Player player)
    {
        // An item without a definition counts as one-time.
        bool isOneTimeAction = this._interactableSO == null || !this._interactableSO.isRepeatable;
        if (player != null)
        {
            if (this._isSelected || this._isAlwaysSelectedOnTrigger)
            {
                if (this._isInteractable)
                {
                    Debug.Log("player interacted with object " + this.gameObject.name);
                    this.OnInteractionStarted(player);
                    // One-time items become non-interactable so they cannot trigger again.
                    // Repeatable items only lose selection, so they need to be selected again (or
                    // be always-selected) to retrigger.
                    if (isOneTimeAction)
                    {
                        this.IsInteractable = false;
                    } else
                    {
                        this.IsSelected = false;
                    }

                    // A repeatable item touched again restarts its interaction instead of running a
                    // second one beside it.
                    if (InteractionCoroutine != null)
                    {
                        StopCoroutine(InteractionCoroutine);
                    }
                    InteractionCoroutine = StartCoroutine(this.HandleInteractionOverTime());
                }
            }
        }
    }

    IEnumerator HandleInteractionOverTime()
    {
        bool isOneTimeAction = this._interactableSO == null || !this._interactableSO.isRepeatable;
        // With no definition or an interactionTime of 0, the coroutine runs synchronously inside
        // StartCoroutine until its final yield, so the stats, score and completion hook apply
        // immediately.
        bool isOverTime = this._interactableSO != null && this._interactableSO.interactionTime != 0;
        Debug.Log(" -> isOverTime? " + isOverTime);

        if (isOverTime)
        {
            float remainingTime = _interactableSO.interactionTime;

            // Raw deltaTime is subtracted each frame, and the loop ends on the first frame where
            // the remaining time reaches 0 or below.
            while (remainingTime > 0)
            {
                if (_interactableSO.applyPointsOverDuration)
                {
                    // Each frame pays its share of the total, the last one only what is left.
                    // Example: interactionTime 2 at 0.02 s per frame gives 0.01 of each modifier per
                    // frame.
                    float factor = Mathf.Min(Time.deltaTime, remainingTime) * (1f / this._interactableSO.interactionTime);
                    this.ApplyGameStats(factor);
                }
                remainingTime -= Time.deltaTime;
                yield return null;
            }
        }

        // When the modifiers are not spread over time, they are applied once here at full value.
        if(!isOverTime || !_interactableSO.applyPointsOverDuration)
        {
            this.ApplyGameStats();
        }
        this.ApplyScore();
        this.OnInteractionCompleted();
        this.ShowAppliedScores();

        // Repeatable items stay active after completing. One-time items are disabled only after
        // the completion hooks and popups have run.
        if (isOneTimeAction)
        {
            this.DestroyInteractable();
        }
        // Clears the manager's active interactable at the end of every interaction, whatever its
        // type.
        GameProgressManager.Instance.ActiveInteractable = null;
        yield return null;
    }

    /// <summary>
    /// Overrides have to call this base method so the player gets stored, because the completion
    /// hooks read it.
    /// </summary>
    public virtual void OnInteractionStarted(Player p)
    {
        this.player = p;
    }

    /// <summary>
    /// factor scales every modifier's changeValue; the default of 1 applies the full value.
    /// </summary>
    void ApplyGameStats(float factor = 1f)
    {
        if(this._interactableSO != null)
        {
            System.Array.ForEach(this._interactableSO.modifiers, modifier =>
            {
                PlayerStats.Instance.UpdateStatAbsolute(modifier.type, modifier.changeValue * factor);
            });
        }
    }

    void ShowAppliedScores()
    {
        if (this._interactableSO != null)
        {
            System.Array.ForEach(this._interactableSO.modifiers, modifier =>
            {
                PlayerStatSO playerStat = PlayerStats.Instance.Get(modifier.type);
                // Popups appear only for positive changes on a stat that PlayerStats can resolve.
                // They show the full changeValue even when it was paid out over the duration.
                if (playerStat != null && modifier.changeValue > 0)
                {
                    PointsPopup.Create(modifier.changeValue, playerStat.primaryColor);
                }
            });
        }
    }

    void ApplyScore()
    {
        if (this._interactableSO != null)
        {
            Debug.Log("Score: +" + this._interactableSO.points);
            GameProgressManager.Instance.AddScore(this._interactableSO.points);
        }
    }

    public virtual void OnInteractionCompleted()
    {
        Debug.Log("BaseAction: Interaction ended");
        if (this.InteractableItem != null)
        {
            AudioManager.Instance.playSound(this.InteractableItem.pickupAudio);
        }
    }

    /// <summary>
    /// When the item is not interactable, returns false and leaves the selection unchanged.
    /// </summary>
    public bool SetSelected(bool value)
    {
        if (this._isInteractable)
        {
            this.IsSelected = value;
            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Always-selected items stay highlighted and trigger on contact without being selected, so the
    /// regular selection is cleared.
    /// </summary>
    public void markAsConstantlySelected()
    {
        this._isAlwaysSelectedOnTrigger = true;
        IsSelected = false;
    }

    #region lifecyle methods

    /// <summary>
    /// Disables the object instead of destroying it, and cancels any LeanTween still running on it.
    /// </summary>
    public virtual void DestroyInteractable()
    {
        gameObject.SetActive(false);
        LeanTween.cancel(gameObject);
    }

    public void OnDestroy()
    {
        LeanTween.cancel(gameObject);
    }

    private void OnDrawGizmos()
    {
    }

    #endregion


    /// <summary>
    /// Order matters here. The item setter may assign the outline first, and setting IsInteractable
    /// to false also deselects. Despawn settings change only when the definition has isDespawning;
    /// otherwise the serialized values stay.
    /// </summary>
    public void Init(InteractableSO interactableSO, bool isInteractable)
    {
        this.InteractableItem = interactableSO;
        this.IsInteractable = isInteractable;
        if (interactableSO != null)
        {
            if(this.OutlineSO == null)
            {
                this.OutlineSO = interactableSO.selectionOutline;
            }
            if (interactableSO.isDespawning)
            {
                this._shouldDespawn = true;
                this._despawnCountdown = interactableSO.despawnAfterTime;
            }
            
        }
    }

    public InteractableSO getAttachedItem()
    {
        return this.InteractableItem;
    }
}
