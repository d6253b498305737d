/*
 * Plays a sound on each click of the Button on this object: the serialized clip if one is set,
 * otherwise the shared default click clip.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonTapSound : MonoBehaviour
{
    [SerializeField] private AudioClip _audioClip;

    public void Awake()
    {
        var button = GetComponent<Button>();
        if (button != null)
            button.onClick.AddListener(PlaySound);
    }

    void PlaySound()
    {
        Singleton<AudioManager>.Instance.playSound(_audioClip == null ? Singleton<GameAssetHelper>.Instance.audioClickButton : _audioClip);
    }
}
