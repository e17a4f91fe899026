// Stand-in for the Unity engine: scenes; the host builds a scene's objects when sceneLoaded reports it.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        internal string m_name;

        public string name { get { return m_name ?? ""; } }
    }

    public static class SceneManager
    {
        static Scene s_active;
        static string s_pending;

        /// <summary>Raised after a load has destroyed the old scene's objects; the host creates the new ones here.</summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        /// <summary>Loads at the start of the next frame, as the engine does.</summary>
        public static void LoadScene(string sceneName)
        {
            if (s_pending == null)
            {
                s_pending = sceneName;
                new AsyncOperation().m_complete = () => Load(sceneName);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            op.m_complete = () => Load(sceneName);
            return op;
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad (assets stay), then reports the new scene.</summary>
        static void Load(string sceneName)
        {
            s_pending = null;
            foreach (GameObject go in GameObject.s_all.ToArray())
            {
                if (go && go.transform.parent == null && !go.m_keep && !go.m_isAsset)
                    go.DestroyNow();
            }
            s_active = new Scene { m_name = sceneName };
            sceneLoaded?.Invoke(s_active, LoadSceneMode.Single);
        }

        internal static void Clear()
        {
            s_active = new Scene();
            s_pending = null;
            sceneLoaded = null;
        }
    }
}
