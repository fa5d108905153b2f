// Stands in for the Unity engine: objects, components and the transform hierarchy, not the engine itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class HideInInspector : Attribute { }
/// <summary>
/// The required type is ignored here; Unity adds that component alongside.
/// </summary>
public class RequireComponent : Attribute
{
    public RequireComponent(Type type) { }
}

public class Object
{
    public string name;

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var copy = Instantiate(original, null);
        Owner(copy).transform.position = position;
        Owner(copy).transform.rotation = rotation;
        return copy;
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        var copy = Owner(original).Copy(parent);
        return (T)(original is GameObject ? copy : (Object)copy.components[Owner(original).components.IndexOf(original as Component)]);
    }

    /// <summary>
    /// Destroying a component does nothing here; Unity removes it.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject go)
        {
            go.destroyed = true;
        }
    }

    private static GameObject Owner(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;
}

public class GameObject : Object
{
    /// <summary>
    /// Any string is accepted as a tag here, unlike Unity, which throws for a tag that is not
    /// defined.
    /// </summary>
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }
    internal List<Component> components = new List<Component>();
    internal bool destroyed;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        components.Add(transform);
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) { activeSelf = value; }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    internal GameObject Copy(Transform parent)
    {
        var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
        copy.transform.parent = parent;
        (copy.transform.localPosition, copy.transform.localRotation, copy.transform.localScale) = (transform.localPosition, transform.localRotation, transform.localScale);
        copy.components.AddRange(components.Skip(1).Select(component => component.CopyTo(copy)));
        foreach (var child in Engine.objects.Where(o => o.transform.parent == transform).ToList())
        {
            child.Copy(copy.transform);
        }
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CopyTo(GameObject owner)
    {
        // Fields are copied as they are, so references into the original's hierarchy still point
        // there; Unity's Instantiate remaps them to the copy.
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        if (copy is MonoBehaviour behaviour)
        {
            behaviour.awake = behaviour.started = false;
        }
        return copy;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awake, started;

    public void StartCoroutine(IEnumerator routine) { Engine.Resume(routine); }
}

/// <summary>Keeps local values; position and rotation are world values worked out from the parent's.</summary>
public class Transform : Component
{
    public Transform parent;
    internal Vector3 localPosition;
    internal Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);

    public Vector3 position
    {
        // World position ignores the parent's scale here, unlike Unity.
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public void LookAt(Vector3 target) { rotation = Quaternion.LookRotation(target - position); }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}
