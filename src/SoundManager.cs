using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's clips by index while sound is on; kept across scene loads like GameManager.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;
    public List<AudioClip> clips;
    public AudioSource audioSource;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public void play(int index)
    {
        // Sound off in the settings plays nothing.
        if (PreManager.isSoundOn())
        {
            audioSource.clip = clips[index];
            audioSource.Play();
        }
    }

    public void pauseSound()
    {
        AudioListener.pause = true;
    }

    public void resumeSound()
    {
        AudioListener.pause = false;
    }
}
