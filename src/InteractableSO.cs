/*
 * An asset holding an interactable's editable definition: description and type, model and sprite,
 * interaction timing, points, stat modifiers, despawn settings, effects, audio, scale and
 * interaction radius.
 */
using UnityEngine;

/// <summary>
/// This adds an asset-menu entry so instances can be created in the editor.
/// </summary>
[CreateAssetMenu(menuName = "_RenriMex/Scriptable/Interaction: Default")]
public class InteractableSO : ScriptableObject
{
    [Header("Description")]
    [SerializeField] public string name;
    [SerializeField] public string description;
    [SerializeField] public InteractableType type;

    [Header("Object")]
    [SerializeField] public PoolableObject model;
    [SerializeField] public Sprite sprite;

    [Header("Stats")]
    [SerializeField] public float interactionTime;
    [SerializeField] public bool isRepeatable = false;

    [Space(10)]
    [SerializeField] public bool applyPointsOverDuration = false;
    [SerializeField] public int points;
    [SerializeField] public InteractableStatModifier[] modifiers;

    [Header("Despawn")]
    [SerializeField] public float despawnAfterTime;
    [SerializeField] public bool isDespawning = false;

    [Header("Effects")]
    [SerializeField] public OutlineSO selectionOutline;
    [SerializeField] public ParticleSystem spawnEffect;
    [SerializeField] public ParticleSystem destroyEffect;

    [Header("Audio")]
    [SerializeField] public AudioClip pickupAudio;

    /// <summary>
    /// Defaults give a scale of 1 and an interaction radius of 0.25. Repeating, applying points
    /// over the duration and despawning all start off.
    /// </summary>
    [SerializeField] public float defaultScale = 1f;
    [SerializeField] public float interactionRadius = 0.25f;
}
