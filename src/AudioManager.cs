using UnityEngine;
using UnityEngine.Audio;
using System;

/// <summary>
/// Plays and stops clips by name. The first instance is kept across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    #region Variables

    public static AudioManager instance;

    public AudioMixerGroup mixerGroup;                  //To set the audio mixer group

    public Sound[] sounds;
    #endregion

    #region Functions

    void Awake()
    {
        // A duplicate from a reloaded scene is destroyed, but the code below still runs on it this
        // frame and adds AudioSources to the doomed object.
        if (instance != null)
        {
            Destroy(gameObject);            //Destroy this instance if there is an existing audiomanager instance already
        }
        else
        {
            instance = this;                //Setting our instance
            DontDestroyOnLoad(gameObject);      //DontDestroyOnLoad so the AudioManager instance is somewhat a singleton and stays between scenes
        }

        //Setup all the sounds
        foreach (Sound s in sounds)
        {
            // Each Sound gets its own AudioSource, so different clips can overlap, while replaying
            // one name restarts that clip.
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = mixerGroup;
        }
    }

    public void Play(string sound)
    {
        //Play sound by name
        Sound s = Array.Find(sounds, item => item.name == sound);           //Get our sound from our sound list using its name
        // An unknown name only logs a warning, so misspelt sound names fail quietly at runtime.
        if (s == null)                                              //If it is null, no sound with that name is found
        {
            Debug.LogWarning("Sound: " + sound + " not found!");         //Warn about the sound
            return;                                                     //Return
        }

        // Variance is a fraction split around 1. For example, volumeVariance 0.2 scales volume by
        // 0.9 to 1.1 on each play.
        s.source.volume = s.volume * (1 + UnityEngine.Random.Range(-s.volumeVariance / 2, s.volumeVariance / 2));
        s.source.pitch = s.pitch * (1 + UnityEngine.Random.Range(-s.pitchVariance / 2, s.pitchVariance / 2));

        s.source.Play();
    }

    public void Stop(string sound)
    {
        //Stop sound by name
        Sound s = Array.Find(sounds, item => item.name == sound);           //Get our sound from our sound list using its name
        if (s == null)                                              //If it is null, no sound with that name is found
        {
            Debug.LogWarning("Sound: " + sound + " not found!");         //Warn about the sound
            return;                                                     //Return
        }

        s.source.Stop();
    }

    #endregion
}
