// Stand-in for the Unity engine, which does not run here: only the members that the game's scripts
// call, enough for them to run as a console program. Objects form the same tree of GameObjects,
// components and transforms; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Clones the original's GameObject with its children and components under parent, and
    /// returns the clone's component that stands where the original stood.
    /// </summary>
    public static T Instantiate<T>(T original, Transform parent) where T : Component
    {
        GameObject source = original.gameObject;
        GameObject copy = source.clone(parent);
        return (T)copy.components[source.components.IndexOf(original)];
    }

    internal Object copy()
    {
        return (Object)MemberwiseClone();
    }
}

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();

    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        // Every object gets a RectTransform here, whereas Unity gives a new GameObject a plain
        // Transform.
        transform = new RectTransform { gameObject = this };
        components.Add(transform);
    }

    /// <summary>
    /// Activating runs Awake on the components that have not had it yet.
    /// </summary>
    public void SetActive(bool value)
    {
        activeSelf = value;
        // Here Awake runs even under an inactive parent, and activating a parent wakes none of its
        // children; Unity ties both to being active in the hierarchy.
        if (value)
        {
            foreach (Component component in components.Where(c => !c.awoken).ToList())
            {
                component.awoken = true;
                call(component, "Awake");
            }
        }
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        SetActive(activeSelf);
        return component;
    }

    public T GetComponent<T>() where T : class
    {
        return components.OfType<T>().FirstOrDefault();
    }

    public void SendMessage(string methodName, object value)
    {
        // A message that no component takes is skipped silently here, whereas Unity by default
        // logs an error that it has no receiver.
        foreach (Component component in components.ToList())
        {
            call(component, methodName, value);
        }
    }

    internal GameObject clone(Transform parent)
    {
        // A cloned root keeps the source's name here, whereas Unity adds (Clone) to it.
        GameObject copy = new GameObject(name) { activeSelf = false };
        RectTransform from = (RectTransform)transform;
        RectTransform to = (RectTransform)copy.transform;
        to.anchoredPosition = from.anchoredPosition;
        to.localScale = from.localScale;
        foreach (Component component in components.Skip(1))
        {
            Component clone = (Component)component.copy();
            clone.gameObject = copy;
            clone.awoken = false;
            copy.components.Add(clone);
        }
        foreach (Transform child in transform.children.ToList())
        {
            child.gameObject.clone(copy.transform);
        }
        to.parent = parent;
        copy.SetActive(activeSelf);
        return copy;
    }

    private static void call(Component component, string methodName, params object[] args)
    {
        MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (method != null && method.GetParameters().Length == args.Length)
        {
            method.Invoke(component, args);
        }
    }
}

public class Component : Object
{
    internal bool awoken;

    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() where T : class
    {
        return gameObject.GetComponent<T>();
    }
}

public class MonoBehaviour : Component
{
}

public class Transform : Component
{
    internal List<Transform> children = new List<Transform>();
    private Transform parentTransform;

    public Vector3 localScale = new Vector3 { x = 1f, y = 1f, z = 1f };

    public Transform parent
    {
        get { return parentTransform; }
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            parentTransform?.children.Add(this);
        }
    }

    public int childCount { get { return children.Count; } }

    public Transform GetChild(int index)
    {
        return children[index];
    }

    /// <summary>
    /// Finds a descendant by a path of names such as "a/b", inactive ones included.
    /// </summary>
    public Transform Find(string path)
    {
        Transform found = this;
        foreach (string part in path.Split('/'))
        {
            found = found.children.Find(c => c.gameObject.name == part);
            if (found == null)
            {
                return null;
            }
        }
        return found;
    }
}

public class RectTransform : Transform
{
    public Vector2 anchoredPosition;
}

public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}

public struct Vector3
{
    public float x;
    public float y;
    public float z;
}

public class Sprite : Object
{
}

public static class Resources
{
    /// <summary>
    /// No art ships here, so every load gives a blank placeholder named after its path.
    /// </summary>
    public static T Load<T>(string path) where T : Object, new()
    {
        // Unity gives null when no asset is at the path.
        return new T { name = path };
    }
}

public static class Random
{
    private static readonly System.Random random = new System.Random();

    public static int Range(int min, int max)
    {
        return random.Next(min, max);
    }
}

public static class Time
{
    /// <summary>
    /// Here this is a fixed, writable 1/60 s; in Unity deltaTime is read-only and measured each
    /// frame.
    /// </summary>
    public static float deltaTime = 1f / 60f;
}

public static class Debug
{
    public static void Log(object message)
    {
        Console.WriteLine(message);
    }

    public static void LogError(object message)
    {
        Console.Error.WriteLine(message);
    }
}

/// <summary>
/// Saved values, kept as text. Save writes them to a file beside the program, and the first
/// use reads that file back.
/// </summary>
public static class PlayerPrefs
{
    private static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
    private static readonly Dictionary<string, string> values = File.Exists(path)
        ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(kv => kv[0], kv => kv[1])
        : new Dictionary<string, string>();

    public static int GetInt(string key, int defaultValue = 0)
    {
        return values.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
    }

    public static float GetFloat(string key, float defaultValue = 0f)
    {
        return values.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return values.TryGetValue(key, out string value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        values[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public static void SetFloat(string key, float value)
    {
        values[key] = value.ToString(CultureInfo.InvariantCulture);
    }

    public static void SetString(string key, string value)
    {
        values[key] = value;
    }

    public static void Save()
    {
        // Only Save reaches disk here; Unity also writes PlayerPrefs when the application quits.
        File.WriteAllLines(path, values.Select(kv => kv.Key + "\t" + kv.Value));
    }
}
