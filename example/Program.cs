using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part for the launch scene, whose script is LaunchManager, and runs
/// the stand-in's frames in simulated time until the HomePage scene has loaded.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // A Loading2 prefab, as the project's Resources folder would hold it.
        GameObject loading2 = new GameObject("Loading2");
        loading2.SetActive(false);
        loading2.AddComponent<Loading>();
        Resources.Register("Loading2", loading2);

        bool homeLoaded = false;
        SceneManager.sceneLoaded += (Scene scene, LoadSceneMode mode) =>
        {
            Console.WriteLine("[{0:0.00}s] scene loaded: {1}", Time.time, scene.name);
            homeLoaded |= scene.name == "HomePage";
            if (scene.name == "Launch")
            {
                // The launch scene's object, with the store ids its inspector gives.
                LaunchManager launch = new GameObject("LaunchManager").AddComponent<LaunchManager>();
                launch.animtor = new GameObject("Logo").AddComponent<Animator>();
                launch.ios_full_version = " ios.full ";
                launch.ios_all_content = " ios.content ";
                launch.gp_full_version = "gp.full";
                launch.gp_all_content = "gp.content";
                launch.amazon_full_version = "amazon.full";
                launch.amazon_all_content = "amazon.content";
            }
        };
        SceneManager.LoadScene("Launch");
        EngineLoop.Run(0.05f);
        Console.WriteLine("[{0:0.00}s] platform {1}: store ids \"{2}\" and \"{3}\"", Time.time, Application.platform, UnlockManager.full_version, UnlockManager.all_content);

        string module = ModuleManager.Instance.currentModule;
        Loading loading = null;
        while (!homeLoaded && Time.time < 30f)
        {
            EngineLoop.Run(0.05f);
            if (ModuleManager.Instance.currentModule != module)
            {
                module = ModuleManager.Instance.currentModule;
                Console.WriteLine("[{0:0.00}s] module entered: {1}", Time.time, module);
                Console.WriteLine("[{0:0.00}s] AudioListener.volume = {1} (\"audio\" pref {2})", Time.time, AudioListener.volume, PlayerPrefs.GetInt("audio", 1));
            }
            if (Loading.current && Loading.current != loading)
            {
                loading = Loading.current;
                Console.WriteLine("[{0:0.00}s] {1} created, nextScene \"{2}\"", Time.time, loading.name, loading.nextScene);
            }
        }
        Console.WriteLine(homeLoaded ? "HomePage loaded." : "HomePage did not load.");
    }
}
