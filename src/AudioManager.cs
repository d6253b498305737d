/*
 * Holds the music and sound-effect audio sources and applies the saved on/off preferences when it
 * starts. All music sources are looped together, and their volumes are faded through SetVolume,
 * which PlayMusic, FadeInMusic and FadeOutMusic all call. Sound effects go through the single
 * effectSource. The _playSounds flag and the source's enabled state, both set by EnableSounds and
 * DisableSounds, must both be on for playSound to play anything.
 */
using System;
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    [SerializeField]
    [Range(0f, 1f)]
    public float defaultVolume = 0.60f;

    [SerializeField]
    [Range(0f, 1f)] 
    public float sleepVolume = 0.2f;

    
    bool _playMusic;

    bool _playSounds;

    [SerializeField]
    private AudioSource[] musicSources;

    [SerializeField]
    private AudioSource effectSource;

    private void Start()
    {
        // Both preferences default to 1, so music and sounds are on when nothing has been saved.
        _playMusic = PlayerPrefs.GetInt("playMusic", 1) == 1;
        _playSounds = PlayerPrefs.GetInt("playSounds", 1) == 1;

        if (_playMusic)
        {
            SetVolume(defaultVolume, 1.5f);
            PlayMusic();
        }
        else
        {
            StopMusic();
        }

        if (_playSounds)
        {
            EnableSounds();
        }
        else
        {
            DisableSounds();
        }
    }

    internal void stopSound()
    {
        if (effectSource != null && effectSource.enabled)
        {
            effectSource.Stop();
        }
    }

    public void PlayMusic()
    {
        if (musicSources != null && musicSources.Length > 0)
        {
            Array.ForEach(musicSources, delegate(AudioSource source)
            {
                // Starting at zero lets the SetVolume call below fade the music in from silence.
                source.volume = 0f;
                source.loop = true;
                source.Play();
            });
        }
        SetVolume(defaultVolume, 0.33f);
    }
    
    public void StopMusic()
    {
        if (musicSources != null && musicSources.Length > 0)
        {
            Array.ForEach(musicSources, delegate(AudioSource source)
            {
                source.Stop();
            });
        }
    }

    /// <summary>
    /// This only lowers the volume; the sources keep playing silently.
    /// </summary>
    internal void FadeOutMusic(float duration)
    {
        SetVolume(0, duration);
    }

    internal void FadeInMusic(float duration)
    {
        SetVolume(defaultVolume, duration);
    }

    public void EnableSounds()
    {
        _playSounds = true;
        if (effectSource != null)
        {
            effectSource.enabled = true;
        }
    }
    
    public void DisableSounds()
    {
        _playSounds = false;
        if (effectSource != null)
        {
            effectSource.enabled = false;
        }
    }

    /// <summary>
    /// duration is the fade length in seconds. Each music source gets its own tween.
    /// </summary>
    public void SetVolume(float volume, float duration = 0.33f)
    {
        if (musicSources != null && musicSources.Length > 0)
        {
            Array.ForEach(musicSources, delegate(AudioSource source)
            {
                // The tween starts from the volume the source has when SetVolume is called, and
                // writes each step back to that same source.
                LeanTween.value(source.volume, volume, duration)
                    .setOnUpdate(delegate(float vol) { source.volume = vol; });
            });
        }
    }

    public void playSound(AudioClip clip)
    {
        // Without a clip, with sounds off, or with the source missing or disabled, the call does
        // nothing.
        if (clip != null && _playSounds && effectSource != null && effectSource.enabled)
        {
            effectSource.PlayOneShot(clip);
        }
    }

    public void OnDestroy()
    {
        // This cancels every running LeanTween tween, including other objects' tweens, so no
        // volume callback can touch a destroyed source.
        LeanTween.cancelAll();
    }
}
