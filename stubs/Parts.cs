// Stands in for the Unity engine: animator, audio, materials and waits.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Animator : Behaviour
{
    private Dictionary<string, bool> parameters = new Dictionary<string, bool>();

    /// <summary>
    /// A trigger stays true here until set again; Unity resets it once a transition uses it.
    /// </summary>
    public void SetTrigger(string name) { parameters[name] = true; }
    public void SetBool(string name, bool value) { parameters[name] = value; }
    public bool GetBool(string name) => parameters.GetValueOrDefault(name);
}

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;
    public bool isPlaying;

    public void Play()
    {
        isPlaying = true;
        Console.WriteLine("play " + clip.name);
    }
}

public class Material : Object { }

public class MeshRenderer : Component
{
    public Material material;
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
