// Stand-in for the Unity engine: objects, components, transforms, prefabs, messages, invokes and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;
    internal static List<GameObject> toDestroy = new();

    public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

    /// <summary>
    /// Takes only GameObjects; Unity's Destroy also accepts a Component and removes just it.
    /// </summary>
    public static void Destroy(GameObject obj) => toDestroy.Add(obj);

    public static GameObject Instantiate(GameObject original) => Instantiate(original, original.transform.position, original.transform.rotation);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        int from = GameObject.scene.Count;
        GameObject copy = original.Copy(null);
        copy.name += "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        GameObject.Wake(from);
        return copy;
    }

    public static T[] FindObjectsOfType<T>() => GameObject.scene.SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal static List<GameObject> scene = new();
    internal List<Component> components = new();
    public string tag = "Untagged";
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        scene.Add(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    Component AddComponent(Type type)
    {
        foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
        {
            if (!components.Any(required.type.IsInstanceOfType))
            {
                AddComponent(required.type);
            }
        }
        Component component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name);

    public static GameObject[] FindGameObjectsWithTag(string tag) => scene.Where(g => g.tag == tag).ToArray();

    // For the host: takes this object and its children out of the scene, as a prefab.
    public GameObject MakePrefab()
    {
        scene.Remove(this);
        foreach (Transform child in transform.children)
        {
            child.gameObject.MakePrefab();
        }
        return this;
    }

    internal GameObject Copy(Transform parent)
    {
        GameObject copy = new(name) { tag = tag };
        copy.transform.parent = parent;
        copy.transform.localPosition = transform.localPosition;
        copy.transform.rotation = transform.rotation;
        copy.transform.localScale = transform.localScale;
        foreach (Component component in components.Skip(1))
        {
            Component clone = component.Clone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        foreach (Transform child in transform.children)
        {
            child.gameObject.Copy(copy.transform);
        }
        return copy;
    }

    internal static void Wake(int from)
    {
        foreach (GameObject g in scene.GetRange(from, scene.Count - from))
        {
            g.Send("Awake");
            g.Send("OnEnable");
        }
    }

    internal void Send(string message, params object[] args)
    {
        foreach (MonoBehaviour script in components.OfType<MonoBehaviour>())
        {
            script.Call(message, args);
        }
    }

    internal void Kill()
    {
        if (destroyed)
        {
            return;
        }
        // Only OnDisable is sent; Unity also calls OnDestroy on a destroyed object's scripts.
        Send("OnDisable");
        destroyed = true;
        scene.Remove(this);
        foreach (Transform child in transform.children)
        {
            child.gameObject.Kill();
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    /// <summary>
    /// A shallow copy: reference fields keep pointing at the original's objects, whereas Unity's
    /// Instantiate remaps references within the copied hierarchy to the copies.
    /// </summary>
    internal Component Clone() => (Component)MemberwiseClone();
}

public class Transform : Component
{
    Transform parentTransform;
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion rotation;
    public Vector3 localScale = new(1, 1, 1);

    /// <summary>
    /// Adds the parent's position alone; Unity also applies the parent's rotation and scale.
    /// </summary>
    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
        set => localPosition = parentTransform == null ? value : value - parentTransform.position;
    }

    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = world;
        }
    }
}

public class RequireComponent(Type type) : Attribute
{
    public Type type = type;
}

public class WaitForSeconds(float seconds)
{
    internal float seconds = seconds;
}

public class MonoBehaviour : Component
{
    internal bool started;
    static List<Routine> routines = new();

    class Routine
    {
        public MonoBehaviour owner;
        public IEnumerator steps;
        public bool invoke;
        public int frame;
        public float due;

        public void Step()
        {
            if (!steps.MoveNext())
            {
                routines.Remove(this);
                return;
            }
            frame = Time.frameCount;
            due = Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
        }
    }

    internal void Call(string method, params object[] args) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

    /// <summary>
    /// Returns nothing here, unlike Unity's StartCoroutine, which returns a Coroutine.
    /// </summary>
    public void StartCoroutine(IEnumerator routine) => Run(routine, false);

    public void Invoke(string method, float time) => Run(Later(method, time, -1), true);

    public void InvokeRepeating(string method, float time, float repeatRate) => Run(Later(method, time, repeatRate), true);

    public void CancelInvoke() => routines.RemoveAll(r => r.owner == this && r.invoke);

    IEnumerator Later(string method, float time, float repeatRate)
    {
        for (float wait = time; wait >= 0; wait = repeatRate)
        {
            yield return new WaitForSeconds(wait);
            Call(method);
        }
    }

    void Run(IEnumerator steps, bool invoke)
    {
        Routine routine = new Routine { owner = this, steps = steps, invoke = invoke };
        routines.Add(routine);
        routine.Step();
    }

    // Steps what is due: yield null in the next frame, WaitForSeconds once its time has passed.
    internal static void StepRoutines()
    {
        routines.RemoveAll(r => !r.owner.gameObject);
        foreach (Routine routine in routines.ToArray())
        {
            if (routines.Contains(routine) && routine.frame < Time.frameCount && routine.due <= Time.time)
            {
                routine.Step();
            }
        }
    }
}
