// Stand-in for the Unity engine: the player loop, run frame by frame in simulated time, and Time.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Host-facing: runs frames in simulated time and starts over.</summary>
    public static class EngineLoop
    {
        internal struct Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        internal static readonly List<Invocation> s_invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, double>> s_pendingDestroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
        internal static bool s_atEndOfFrame;
        static double s_fixedLag;

        /// <summary>Runs max(1, round(seconds / frameTime)) frames of frameTime unscaled seconds each.</summary>
        public static void Run(float seconds, float frameTime = 1f / 60f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
            for (int i = 0; i < frames; i++)
                Frame(frameTime);
        }

        /// <summary>Starts over: no objects at all, no assets, time 0, input and settings at their defaults.</summary>
        public static void Reset()
        {
            // An OnDestroy may create an object (a singleton's Instance): destroy until none is left.
            while (GameObject.s_all.Count > 0)
            {
                foreach (GameObject go in GameObject.s_all.ToArray())
                {
                    if (go && go.transform.parent == null)
                        go.DestroyNow();
                }
            }
            Component.s_all.Clear();
            Coroutine.s_running.Clear();
            s_invokes.Clear();
            s_pendingDestroys.Clear();
            s_pendingOps.Clear();
            s_fixedLag = 0;
            Resources.Clear();
            Time.Reset();
            Input.Clear();
            SceneManager.Clear();
            Application.platform = RuntimePlatform.LinuxPlayer;
            Screen.width = 1920;
            Screen.height = 1080;
        }

        static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            foreach (AsyncOperation op in s_pendingOps.ToArray())
            {
                if (op.m_frame < Time.frameCount)
                {
                    s_pendingOps.Remove(op);
                    op.Complete();
                }
            }
            RunStarts();

            s_fixedLag += Time.deltaTime;
            while (s_fixedLag >= Time.fixedDeltaTime - 1e-6)
            {
                s_fixedLag -= Time.fixedDeltaTime;
                Time.s_inFixedUpdate = true;
                CallAll("FixedUpdate");
                Physics2D.Step();
                Time.s_inFixedUpdate = false;
            }

            CallAll("Update");
            Coroutine.Step(false);
            RunInvokes();
            CallAll("LateUpdate");

            s_atEndOfFrame = true;
            Coroutine.Step(true);
            s_atEndOfFrame = false;

            foreach (var pending in s_pendingDestroys.ToArray())
            {
                if (Time.s_time + 1e-5 >= pending.Value)
                {
                    s_pendingDestroys.RemoveAt(s_pendingDestroys.FindIndex(p => ReferenceEquals(p.Key, pending.Key) && p.Value == pending.Value));
                    if (pending.Key)
                        pending.Key.DestroyNow();
                }
            }
        }

        /// <summary>Start once, before the first Update, for enabled components on active objects; repeated for those made by a Start.</summary>
        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (Component c in Component.s_all.ToArray())
                {
                    if (c.m_onEnabled && !c.m_started && !c.m_destroyed)
                    {
                        c.m_started = true;
                        any = true;
                        Messages.Call(c, "Start");
                    }
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (Component c in Component.s_all.ToArray())
            {
                if (c.m_started && c.m_onEnabled && !c.m_destroyed)
                    Messages.Call(c, message);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (Time.s_time + 1e-5 < i.at || !s_invokes.Remove(i))
                    continue;
                if (!i.owner)
                    continue;
                if (!Messages.Call(i.owner, i.method))
                    Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }
    }

    public static class Time
    {
        internal static double s_time;
        internal static bool s_inFixedUpdate;
        static float s_deltaTime;
        static double s_unscaledTime;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// This returns the frame's scaled time even inside FixedUpdate in this stub, unlike Unity,
        /// which there gives Time.fixedTime.
        /// </summary>
        public static float time { get { return (float)s_time; } }
        public static float deltaTime { get { return s_inFixedUpdate ? fixedDeltaTime : s_deltaTime; } }
        public static float unscaledTime { get { return (float)s_unscaledTime; } }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_unscaledTime += dt;
            // The scaled step is not clamped here, unlike Unity, which caps deltaTime at
            // Time.maximumDeltaTime; so a long frameTime passed to Run runs as many FixedUpdate
            // steps as fit in it.
            s_deltaTime = dt * timeScale;
            s_time += s_deltaTime;
        }

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_deltaTime = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
