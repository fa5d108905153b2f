using System;
using UnityEngine;

[System.Serializable]
public class Sound 
{
    public string name;

    public AudioClip clip;

    [HideInInspector] public AudioSource source;

    public float Volume;

}
public class AudioManager : MonoBehaviour
{
    public Sound[] sounds; //an array of classes

    /// <summary>
    /// Awake gives each sound its own AudioSource before any Start can call Play.
    /// </summary>
    private void Awake() //like Start, but before it
    {
        foreach(Sound s in sounds) // for each to each iteration of the sound array
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.Volume; 

        }
    }
    /// <summary>
    /// Name must match a Sound's name exactly; an unknown name leaves s null and Play throws.
    /// </summary>
    public void Play(string name)
    {
        // The first match wins, so with duplicate names the later entries never play.
        Sound s = Array.Find(sounds, sound => sound.name == name);

        s.source.Play();
    }
}
