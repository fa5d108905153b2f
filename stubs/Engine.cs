// Stands in for the Unity engine: the host's frame loop, time, input and log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Engine
{
    public static List<GameObject> objects = new List<GameObject>();
    public static int scene = -1;
    internal static int sceneToLoad = -1;
    private static List<(IEnumerator routine, float wake)> routines = new List<(IEnumerator, float)>();

    public static void Frame()
    {
        if (sceneToLoad >= 0)
        {
            objects.Clear();
            routines.Clear();
            Physics.pairs.Clear();
            scene = sceneToLoad;
            sceneToLoad = -1;
            SceneManager.scenes[scene]();
        }
        Input.Read();
        // Update and FixedUpdate reach every behaviour on an active object even when enabled is
        // false, whereas Unity skips disabled MonoBehaviours.
        Behaviours().FindAll(b => !b.awake).ForEach(b => b.awake = Send(b, "Awake"));
        Behaviours().FindAll(b => b.awake && !b.started).ForEach(b => b.started = Send(b, "Start"));
        if (Time.timeScale > 0)
        {
            Behaviours().FindAll(b => b.started).ForEach(b => Send(b, "FixedUpdate"));
            Physics.Step();
        }
        Behaviours().FindAll(b => b.started).ForEach(b => Send(b, "Update"));
        Active().SelectMany(o => o.components.OfType<NavMeshAgent>()).ToList().ForEach(agent => agent.Walk());
        foreach (var waiting in routines.Where(r => r.wake <= Time.time).ToList())
        {
            routines.Remove(waiting);
            Resume(waiting.routine);
        }
        objects.RemoveAll(IsDestroyed);
        Time.time += Time.deltaTime;
    }

    internal static List<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToList();

    private static List<MonoBehaviour> Behaviours() => Active().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

    private static bool IsDestroyed(GameObject o) => o.destroyed || (o.transform.parent != null && IsDestroyed(o.transform.parent.gameObject));

    internal static bool Send(MonoBehaviour behaviour, string message, params object[] args)
    {
        if (!behaviour.gameObject.activeInHierarchy)
        {
            return false;
        }
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        return true;
    }

    internal static void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }
    }
}

public static class Time
{
    public static float timeScale = 1;
    public static float time;
    /// <summary>
    /// Every frame here lasts a fixed 0.02 s scaled by timeScale; in Unity, deltaTime is the
    /// measured frame time.
    /// </summary>
    public static float deltaTime => 0.02f * timeScale;
}

public enum KeyCode { W, A, S, D, F, Alpha1, Alpha2, Mouse0, Mouse1 }

public static class Input
{
    /// <summary>Set by the host: what is held this frame.</summary>
    public static HashSet<KeyCode> held = new HashSet<KeyCode>();
    public static Vector3 mousePosition;
    private static HashSet<KeyCode> now = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
    private static float horizontal, vertical;

    internal static void Read()
    {
        down = held.Except(now).ToHashSet();
        up = now.Except(held).ToHashSet();
        now = held.ToHashSet();
        horizontal = Ramp(horizontal, KeyCode.D, KeyCode.A);
        vertical = Ramp(vertical, KeyCode.W, KeyCode.S);
    }

    private static float Ramp(float value, KeyCode plus, KeyCode minus)
    {
        float target = (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0);
        return value + Math.Clamp(target - value, -3 * 0.02f, 3 * 0.02f);
    }

    public static bool GetKey(KeyCode key) => now.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
    /// <summary>
    /// Any axis name other than "Horizontal" reads the vertical axis here, whereas Unity throws for
    /// an axis that is not set up.
    /// </summary>
    public static float GetAxis(string axis) => axis == "Horizontal" ? horizontal : vertical;
}

public static class Debug
{
    public static void Log(object message) { Console.WriteLine(message); }
}

public static class Application
{
    public static bool quitRequested;

    /// <summary>
    /// Quit here only raises a flag that the host polls; Unity closes the player.
    /// </summary>
    public static void Quit() { quitRequested = true; }
}
