/*
 * Sets up the boot scene. Start fixes the frame rate and touch input, picks the in-app purchase
 * IDs for the store, writes them to UnlockManager's static fields and then registers a network
 * check callback. When that callback fires, Next waits 4.5 seconds, enters a module, restores the
 * saved volume and spawns the Loading2 prefab, which moves on to HomePage. Separately, after 3
 * seconds the animator's object starts to pulse.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class LaunchManager : MonoBehaviour
{
    [Space]
    public Animator animtor;

    [Header("ios iap id")]
    public string ios_full_version = string.Empty;
    public string ios_all_content = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;
    public string gp_all_content = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;
    public string amazon_all_content = string.Empty;

    IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        // The iOS IDs are the default. Android replaces them below, so every other platform keeps
        // the iOS values.
        UnlockManager.full_version = ios_full_version.Trim();
        UnlockManager.all_content = ios_all_content.Trim();

        if (Application.platform == RuntimePlatform.Android)
        {
            int platformCode = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            // A code of 32 from the Android side picks the Google Play IDs, and any other code
            // picks Amazon.
            if (platformCode == 32)
            {
                UnlockManager.full_version = gp_full_version.Trim();
                UnlockManager.all_content = gp_all_content.Trim();
            }
            else
            {
                UnlockManager.full_version = amazon_full_version.Trim();
                UnlockManager.all_content = amazon_all_content.Trim();
            }
        }

        PluginManager.Instance.AddNetworkCheckCallBack(obj =>
        {
            StartCoroutine(Next());
        });

        yield return new WaitForSeconds(3f);
        // Scales between the current size and 1.1 and back, one second each way, with no end.
        animtor.transform.DOScale(1.1f, 1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    IEnumerator Next()
    {
        yield return new WaitForSeconds(4.5f);

        ModuleManager.Instance.EnterModule("dailycare1.0_studio", false);
        // The stored "audio" value, 1 by default or 0 when muted on the home page, is used
        // directly as the volume.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);

        Loading loading = Instantiate<Loading>(Resources.Load<Loading>("Loading2"));
        loading.showLoadingAlways = false;
        loading.nextScene = "HomePage";
    }
}
