/*
 * Shows one of two button objects for an on/off setting stored in PlayerPrefs under a configurable
 * key, and treats a missing key as on. Start restores the saved value. TurnOn and TurnOff always
 * swap the visible button, but they save and notify the AudioManager only when the value actually
 * changes.
 */
using UnityEngine;

public class MusicToggleButton : MonoBehaviour
{
    public string playerPrefName = "playMusic";

    public GameObject onButton;
    public GameObject offButton;

    public bool notifyMusicSources = false;
    public bool notifyEffectSources = false;
    
    private bool _isOn;

    private void Start()
    {
        // Because _isOn already matches the saved value, the call below only updates the buttons;
        // it neither saves nor touches audio.
        _isOn = PlayerPrefs.GetInt(playerPrefName, 1) == 1;

        if (_isOn)
            TurnOn();
        else
            TurnOff();
    }

    public void TurnOn()
    {
        onButton.SetActive(true);
        offButton.SetActive(false);
        
        if (!_isOn)
        {
            _isOn = true;
            PlayerPrefs.SetInt(playerPrefName,1);
            
            if(notifyMusicSources)
                Singleton<AudioManager>.Instance.PlayMusic();
            if(notifyEffectSources)
                Singleton<AudioManager>.Instance.EnableSounds();
        }
    }
    
    public void TurnOff()
    {
        onButton.SetActive(false);
        offButton.SetActive(true);
        
        if (_isOn)
        {
            _isOn = false;
            PlayerPrefs.SetInt(playerPrefName,0);

            if(notifyMusicSources)
                Singleton<AudioManager>.Instance.StopMusic();
            if(notifyEffectSources)
                Singleton<AudioManager>.Instance.DisableSounds();
        }
    }
}
