/*
 * On Start, hooks the required Button's click to ask GameSceneManager to load the configured scene
 * after the configured delay; clicks during a switch are ignored there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Button))]
public class LoadSceneButton : MonoBehaviour
{
    [SerializeField]
    private string sceneName = "";

    [SerializeField]
    private float sceneDelay;

    // Use this for initialization
    void Start()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(LoadScene);
        }
    }

    public void LoadScene()
    {
        GameSceneManager.Instance.LoadScene(sceneName, sceneDelay);
    }
}
