using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Does the engine's part for a test: an empty world with PlayerPrefs cleared, the objects a job
/// touches (wired as a scene's inspector would), the prefabs the code loads, and a pointer.
/// </summary>
public abstract class GameTest : IDisposable
{
    TextWriter m_out = System.Console.Out;
    StringWriter m_log = new StringWriter();

    protected GameTest()
    {
        System.Console.SetOut(m_log);
        EngineLoop.Reset();
        PlayerPrefs.DeleteAll();
        GameManager.Instance.selectCar = 1;
        GameManager.Instance.savedCar = null;
        UnlockManager.full_version = "all";
        UnlockManager.all_content = "content";
        AndroidHelper.platformCode = 0;
    }

    /// <summary>
    /// The engine logs an exception thrown inside a message, coroutine or callback and goes on, as
    /// Unity does; a test fails on any.
    /// </summary>
    public void Dispose()
    {
        System.Console.SetOut(m_out);
        Assert.DoesNotContain("Exception: ", m_log.ToString());
    }

    protected static void Run(float seconds)
    {
        EngineLoop.Run(seconds);
    }

    /// <summary>
    /// A root object tagged and named "Canvas", and the main camera, which most pages have.
    /// </summary>
    protected static Transform Stage()
    {
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographic = true;
        cam.transform.position = new Vector3(0, 0, -10);
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.tag = "Canvas";
        canvas.AddComponent<Canvas>();
        return canvas.transform;
    }

    /// <summary>
    /// Builds T on an inactive object, fills its empty object fields (see Wire), lets build finish
    /// the wiring, then activates it: Awake and the rest run as when a scene loads.
    /// </summary>
    protected static T Build<T>(string name, Transform parent = null, Action<T> build = null) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        Wire(c, 3);
        if (build != null)
            build(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>
    /// The same, handed to Resources under path as a prefab.
    /// </summary>
    protected static T Prefab<T>(string path, Action<T> build = null) where T : Component
    {
        GameObject go = new GameObject(path, typeof(RectTransform));
        go.SetActive(false);
        T c = go.transform as T ?? go.AddComponent<T>();
        Wire(c, 3);
        if (build != null)
            build(c);
        Resources.Register(path, go);
        return c;
    }

    protected static GameObject Child(Transform parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (Type t in components)
            go.AddComponent(t);
        return go;
    }

    /// <summary>
    /// Gives every empty public field of object type a child named after the field, holding that
    /// component (a Button also gets an Image, a UITouchScale and its "Icon" and "OK" children), and
    /// wires the game's own components it creates the same way, depth levels down.
    /// </summary>
    protected static void Wire(Component c, int depth)
    {
        for (Type type = c.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
        {
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (f.IsInitOnly || f.GetValue(c) as UnityEngine.Object || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) || ft.IsAbstract)
                    continue;
                GameObject go = Child(c.transform, f.Name);
                Component made = ft == typeof(GameObject) ? null : ft == typeof(Transform) || ft == typeof(RectTransform) ? go.transform : go.AddComponent(ft);
                if (made is Button)
                {
                    go.AddComponent<Image>();
                    go.AddComponent<UITouchScale>();
                    Child(go.transform, "Icon", typeof(Image));
                    Child(go.transform, "OK", typeof(Image)).SetActive(false);
                }
                if (made is MonoBehaviour && made.GetType().Assembly == typeof(GameManager).Assembly && depth > 1)
                    Wire(made, depth - 1);
                f.SetValue(c, ft == typeof(GameObject) ? (object)go : made);
            }
        }
    }

    /// <summary>
    /// Screen point of a world point through the main camera.
    /// </summary>
    protected static Vector3 Screen(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    protected static void Press(Vector3 world)
    {
        Input.SetMousePosition(Screen(world));
        Input.SetMouseButton(0, true);
        Run(1f / 60f);
    }

    protected static void Release()
    {
        Input.SetMouseButton(0, false);
        Run(1f / 60f);
    }

    /// <summary>
    /// With the button held, moves the pointer from where it is to world over the given frames.
    /// </summary>
    protected static void MoveTo(Vector3 world, int frames = 10)
    {
        Vector3 from = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        for (int i = 1; i <= frames; i++)
        {
            Input.SetMousePosition(Screen(Vector3.Lerp(from, world, (float)i / frames)));
            Run(1f / 60f);
        }
    }

    /// <summary>
    /// Presses on a tool, drags it to a point and rubs back and forth there for the given frames,
    /// moving more than a tool's move threshold each frame, then lets go.
    /// </summary>
    protected static void Scrub(Transform tool, Vector3 at, int frames)
    {
        Press(tool.position);
        MoveTo(at);
        for (int i = 0; i < frames; i++)
        {
            Input.SetMousePosition(Screen(at + Vector3.right * (i % 2 == 0 ? 0.05f : -0.05f)));
            Run(1f / 60f);
        }
        Release();
    }

    /// <summary>
    /// The prefabs that every page's code loads by name: loading screens, pop-ups, particles.
    /// </summary>
    protected static void CommonPrefabs()
    {
        Prefab<Loading>("Loading");
        Prefab<ConfirmPopUpController>("ConfirmPopUp");
        Prefab<BackMapAlertPopController>("BackMapAlertPop");
        Prefab<GameTipAlertPopController>("GameTipAlertPop");
        Prefab<VideoAlert>("VideoAlert");
        Prefab<IapPopUp>("IapPopUp");
        Prefab<RateUsPopUp>("RateUsPopUp");
        Prefab<BlockLayer>("BlockLayer");
        Prefab<Transform>("IconParticle");
    }

    /// <summary>
    /// Lines the code wrote to the console while act ran.
    /// </summary>
    protected string Console(Action act)
    {
        int start = m_log.GetStringBuilder().Length;
        act();
        return m_log.ToString().Substring(start);
    }
}
