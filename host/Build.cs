using System;
using System.Linq;
using System.Reflection;
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small builders for the scenes: objects, UI nodes, prefabs and blank placeholder art.
/// </summary>
public static class Build
{
    public static GameObject Node(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static GameObject Ui(string name, Transform parent, params Type[] types)
    {
        return Node(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
    }

    /// <summary>A UI object holding T, its empty fields filled with placeholders; child 0 is its "panel".</summary>
    public static T View<T>(string name, Transform parent, bool active = false) where T : Component
    {
        GameObject go = Ui(name, parent, typeof(T));
        Ui("panel", go.transform);
        T c = go.GetComponent<T>();
        Fill(c);
        go.SetActive(active);
        return c;
    }

    public static Text Label(Transform parent, string text, string name = "label")
    {
        Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>Wires a click on go (a button is added where it has none) to that public method of target.</summary>
    public static GameObject Wire(GameObject go, Component target, string method)
    {
        Selectable button = go.GetComponent<Selectable>() ?? go.AddComponent<Button>();
        button.clickTarget = target;
        button.clickMethod = method;
        return go;
    }

    /// <summary>A new labelled button under parent wired to that method of target: "btnExit" calls OnExit.</summary>
    public static GameObject NewButton(Transform parent, Component target, string method, string label = null)
    {
        GameObject go = Ui("btn" + method.Substring(2), parent);
        Label(go.transform, label ?? method.Substring(2));
        return Wire(go, target, method);
    }

    /// <summary>A prefab: an object outside the scene, copied by Instantiate.</summary>
    public static GameObject Prefab(string name, params Type[] types)
    {
        return EngineHost.NewPrefab(name, types);
    }

    public static Material Mat(string name, Color color)
    {
        return new Material(name) { color = color };
    }

    /// <summary>Blank art: a mesh renderer with a plain material of that colour.</summary>
    public static GameObject Shape(GameObject go, Color color)
    {
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(go.name, color);
        return go;
    }

    public static BoxCollider Trigger(GameObject go, float x, float y, float z)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(x, y, z);
        return box;
    }

    public static SplineComputer Spline(GameObject go, params Vector3[] points)
    {
        SplineComputer computer = go.GetComponent<SplineComputer>() ?? go.AddComponent<SplineComputer>();
        computer.SetPoints(points.Select(p => new SplinePoint(p)).ToArray(), SplineComputer.Space.Local);
        return computer;
    }

    /// <summary>
    /// Fills every empty serialized field of a placeholder kind (object, text, image, button, toggle,
    /// transform, sound, scroll view, material, sprite) with a blank placeholder named after the field.
    /// Fields of the game's own component kinds and arrays are wired by hand.
    /// </summary>
    public static void Fill(Component c)
    {
        for (Type t = c.GetType(); t.Assembly == typeof(Player).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                object value = f.GetValue(c);
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && (value == null || value.Equals(null)))
                {
                    object placeholder = Placeholder(f.FieldType, f.Name, c.transform);
                    if (placeholder != null)
                        f.SetValue(c, placeholder);
                }
            }
        }
    }

    static object Placeholder(Type type, string name, Transform parent)
    {
        if (type == typeof(Material))
            return Mat(name, Color.white);
        if (type == typeof(Sprite))
            return new Sprite(name);
        if (type == typeof(GameObject))
            return Ui(name, parent);
        if (type == typeof(Transform) || type == typeof(RectTransform))
            return Ui(name, parent).transform;
        if (type == typeof(ScrollRect))
        {
            ScrollRect scroll = Ui(name, parent, typeof(ScrollRect)).GetComponent<ScrollRect>();
            scroll.viewport = (RectTransform)Ui("viewport", scroll.transform).transform;
            scroll.content = (RectTransform)Ui("content", scroll.viewport).transform;
            return scroll;
        }
        if (typeof(Graphic).IsAssignableFrom(type) || typeof(Selectable).IsAssignableFrom(type) || type == typeof(AudioSource) || type == typeof(Canvas))
            return Ui(name, parent, type).GetComponent(type);
        return null;
    }
}
