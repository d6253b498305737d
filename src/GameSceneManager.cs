/*
 * Keeps one scene manager reachable through Instance and runs each scene change as a coroutine:
 * fade the music, play the Animator's end-scene transition, then load the scene asynchronously.
 * SceneIsSwitching blocks overlapping requests.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameSceneManager : MonoBehaviour
{
    public static GameSceneManager Instance;
    public static string PreviousScene { get; private set; }

    [SerializeField]
    private float defaultTransitionTime = 1f;

    [SerializeField]
    private GameObject SceneChanger;

    private Animator _animator;

    public bool SceneIsSwitching { get; private set; } = false;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // Removes only this duplicate component, not its GameObject.
            Destroy(this);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (SceneChanger != null)
        {
            SceneChanger.SetActive(true);
            _animator = SceneChanger.GetComponentInChildren<Animator>();
        }
        SceneIsSwitching = false;

        if (_animator != null) _animator.SetBool("EndScene", false);
    }

    public void LoadScene(string sceneName, float sceneDelay)
    {
        // A second request while a load is in progress is dropped, not queued.
        if (!SceneIsSwitching)
        {
            StartCoroutine(LoadSceneAsync(sceneName, sceneDelay));
        }
    }

    IEnumerator LoadSceneAsync(string sceneName, float transitionDelay)
    {
        SceneIsSwitching = true;

        Singleton<AudioManager>.Instance.FadeOutMusic(transitionDelay);
        // Real-time waits keep running even when Time.timeScale is zero.
        yield return RenriMexUtils.WaitRealtime(transitionDelay);

        if (_animator != null) _animator.SetBool("EndScene", true);
        // With the default of 1 second, the transition gets 1.5 seconds, so LoadScene(name, 0.5)
        // waits about 2 seconds before loading starts.
        yield return RenriMexUtils.WaitRealtime(defaultTransitionTime * 1.5f);

        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName);

        while (!async.isDone)
        {
            yield return null;
        }

        SceneIsSwitching = false;
    }
}
