using UnityEngine;
using TMPro;

/// <summary>
/// This class holds references to some of the global in-game assets so that they can be accessed from anywhere.
/// Examples of this would be the prefab for the points popup window or a reference to the outline when you go
/// to select an item that is interactable. You could also add your own art assets here if you want to control
/// those art assets from a single place.
/// </summary>
public class GameAssetHelper : Singleton<GameAssetHelper>
{
    [Header("HUD Elements")]
    public GameObject HUDEnergy;
    public GameObject HUDHunger;

    [Space(10)]
    public GameObject HUDPointsContainer;
    public TextMeshProUGUI HUDScoreField;
    public TextMeshProUGUI HUDTimeField;

    [Header("Prefabs")]
    public Transform PointsPopup;
    public Transform PointsPopupReferencePoint;

    [Header("Audio")]
    public AudioClip audioClickButton;
    public AudioClip audioInteractionPunch1;
    public AudioClip audioInteractionPunch2;
    public AudioClip audioSleeping;
    public AudioClip audioEating;
    public AudioClip audioIdleSit;
    public AudioClip audioGameOver;

    /// <summary>
    /// The hashes are filled in Awake, so they read 0 before this object's Awake has run.
    /// </summary>
    [HideInInspector] public int animationHash_playerIdle;
    [HideInInspector] public int animationHash_playerSit;
    [HideInInspector] public int animationHash_playerEat;
    [HideInInspector] public int animationHash_playerPlaying;
    [HideInInspector] public int animationHash_playerIsLeftPaw;
    [HideInInspector] public int animationHash_playerSleep;
    [HideInInspector] public int animationHash_playerWalkForward;
    [HideInInspector] public int animationHash_playerWalkTurn;
    [HideInInspector] public int animationHash_playerWalkOnGround;
    [HideInInspector] public int animationHash_playerJumpHeight;
    [HideInInspector] public int animationHash_playerJumpLength;
    [HideInInspector] public int animationHash_playerJumpStart;
    [HideInInspector] public int animationHash_playerJumpEnd;
    [HideInInspector] public int animationHash_playerDropStart;
    [HideInInspector] public int animationHash_playerDropEnd;
    [HideInInspector] public int animationHash_playerGameOver;

    private void Awake()
    {
        // Each string must match the Animator parameter or state name exactly, including case. A
        // mismatch still compiles but the hash never matches.
        animationHash_playerIdle = Animator.StringToHash("Idle");
        animationHash_playerSit = Animator.StringToHash("Sit");
        // The Animator uses "Eating", not the field's shorter name.
        animationHash_playerEat = Animator.StringToHash("Eating");
        animationHash_playerPlaying = Animator.StringToHash("Playing");

        // This field holds the hash of "IsLeft".
        animationHash_playerIsLeftPaw = Animator.StringToHash("IsLeft");

        animationHash_playerSleep = Animator.StringToHash("Sleeping");
        animationHash_playerWalkForward = Animator.StringToHash("Forward");
        animationHash_playerWalkTurn = Animator.StringToHash("Turn");
        animationHash_playerWalkOnGround = Animator.StringToHash("OnGround");
        animationHash_playerJumpHeight = Animator.StringToHash("JumpHeight");
        animationHash_playerJumpLength = Animator.StringToHash("JumpLength");
        // Start and end hashes use verb-first Animator names such as "StartJump", the reverse of
        // the field names.
        animationHash_playerJumpStart = Animator.StringToHash("StartJump");
        animationHash_playerJumpEnd = Animator.StringToHash("EndJump");
        animationHash_playerDropStart = Animator.StringToHash("StartDrop");
        animationHash_playerDropEnd = Animator.StringToHash("EndDrop");

        animationHash_playerGameOver = Animator.StringToHash("GameOver");
    }
}
