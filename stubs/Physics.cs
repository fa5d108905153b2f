// Stands in for the Unity engine: box colliders, triggers, rigidbodies, rays and the camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>Every collider is a box: centre position, size localScale.</summary>
public class Collider : Behaviour { }
public class BoxCollider : Collider { }
public class SphereCollider : Collider { }

public class Rigidbody : Component
{
    public Vector3 velocity;
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction * (1 / direction.magnitude);
    }
}

public struct RaycastHit
{
    public Vector3 point;
}

public class Camera : Behaviour
{
    /// <summary>A 60-degree vertical view on a 1920x1080 screen.</summary>
    public Ray ScreenPointToRay(Vector3 position)
    {
        float tan = MathF.Tan(MathF.PI / 6);
        var direction = new Vector3((position.x / 960 - 1) * tan * 1920 / 1080, (position.y / 540 - 1) * tan, 1);
        return new Ray(transform.position, transform.rotation * direction);
    }
}

public static class Physics
{
    internal static HashSet<(Collider, Collider)> pairs = new HashSet<(Collider, Collider)>();

    private static List<Collider> Colliders() => Engine.Active().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled).ToList();

    internal static void Step()
    {
        foreach (var body in Engine.Active().SelectMany(o => o.components.OfType<Rigidbody>()))
        {
            // Bodies move only by velocity here, whereas Unity applies gravity to a Rigidbody by
            // default.
            body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
        }
        var colliders = Colliders();
        var touching = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                // Boxes stay aligned to the world axes whatever their rotation, unlike Unity's box
                // colliders, which turn with their object.
                if (colliders[i].gameObject != colliders[j].gameObject && Overlap(colliders[i].transform, colliders[j].transform))
                {
                    touching.Add((colliders[i], colliders[j]));
                }
            }
        }
        var last = pairs;
        pairs = touching;
        foreach (var (a, b) in touching)
        {
            // Trigger messages reach any two overlapping colliders on different objects, with no
            // isTrigger flag or Rigidbody needed, which Unity requires.
            Trigger(a, b, last.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
        }
        foreach (var (a, b) in last.Where(pair => !touching.Contains(pair)))
        {
            Trigger(a, b, "OnTriggerExit");
        }
    }

    private static bool Overlap(Transform a, Transform b)
    {
        Vector3 gap = a.position - b.position, size = a.localScale + b.localScale;
        return Enumerable.Range(0, 3).All(i => Math.Abs(gap[i]) * 2 < size[i]);
    }

    private static void Trigger(Collider a, Collider b, string message)
    {
        a.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Engine.Send(behaviour, message, b));
        b.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Engine.Send(behaviour, message, a));
    }

    /// <summary>Hits the nearest box that the ray enters within maxDistance.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        float nearest = float.PositiveInfinity;
        foreach (var collider in Colliders())
        {
            var low = collider.transform.position - collider.transform.localScale * 0.5f;
            var high = collider.transform.position + collider.transform.localScale * 0.5f;
            float enter = float.NegativeInfinity, leave = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                float a = (low[i] - ray.origin[i]) / ray.direction[i], b = (high[i] - ray.origin[i]) / ray.direction[i];
                enter = Math.Max(enter, Math.Min(a, b));
                leave = Math.Min(leave, Math.Max(a, b));
            }
            if (enter >= 0 && enter <= leave && enter < nearest)
            {
                nearest = enter;
                hitInfo.point = ray.origin + ray.direction * enter;
            }
        }
        return nearest < float.PositiveInfinity;
    }
}
