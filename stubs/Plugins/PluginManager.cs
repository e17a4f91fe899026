// Stand-in for the native plugin SDK: ads, billing, photo saving and sharing, with no store, ad network or device behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives on its own GameObject kept across scenes; Instance makes a fresh one when the old one
/// has been destroyed, which also forgets bought ids and ready ads.
/// </summary>
public class PluginManager : MonoBehaviour
{
    private static PluginManager m_instance;

    public InternalSDK internalSDk = new InternalSDK();
    public SharePlugin sharePlugin;
    public bool IsAdRemovedByIAP { get; set; }

    public Action<string, int, bool> OnAdsRewardAction;
    public Action<bool, int> OnPermissionAction;

    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnImageSaveFailed;
    public event Action OnImageSaveSuccessed;

    // Raised only by a real ad network or share sheet; none is here.
#pragma warning disable CS0067
    public event Action<string, int, bool> OnAdsRewardHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<AdType> OnAdsFailedHandler;
    public event Action<AdType> OnAdsShowHandler;
    public event Action OnShareDidFailed;
    public event Action OnShareDidSuccessed;
#pragma warning restore CS0067

    List<string> m_boughtIds = new List<string>();
    bool m_rewardAdReady;

    public static PluginManager Instance
    {
        get
        {
            if (!m_instance)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<PluginManager>();
                m_instance.sharePlugin = new SharePlugin(m_instance);
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Test hook: the store will answer this id as paid.
    /// </summary>
    public void MarkBought(string id)
    {
        m_boughtIds.Add(id);
    }

    /// <summary>
    /// Test hook: the next ShowRewardAdOrShowCrossIfRewardNotReady finds a rewarded ad.
    /// </summary>
    public void MakeRewardAdReady()
    {
        m_rewardAdReady = true;
    }

    /// <summary>
    /// There is no network here, so the callback gets false.
    /// </summary>
    public void AddNetworkCheckCallBack(Action<bool> callBack)
    {
        Debug.Log("PluginManager: network check, no network");
        StartCoroutine(Later(() => callBack(false)));
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Starts at once and answers a few frames later, so a block layer shown on start has run its
    /// Start before the end event removes it.
    /// </summary>
    public void PurchaseById(string id, SkuType type)
    {
        Debug.Log("PluginManager: purchase " + id + " (" + type + ")");
        if (OnStartIapEvent != null)
            OnStartIapEvent();
        StartCoroutine(Later(() =>
        {
            if (m_boughtIds.Contains(id) && OnPurchaseSuccessEvent != null)
                OnPurchaseSuccessEvent(id);
            if (OnEndIapEvent != null)
                OnEndIapEvent();
        }));
    }

    public void RestoreAllPurchases()
    {
        Debug.Log("PluginManager: restore purchases");
        if (OnStartIapEvent != null)
            OnStartIapEvent();
        StartCoroutine(Later(() =>
        {
            if (OnRestoreQuerySuccessEvent != null)
                OnRestoreQuerySuccessEvent(m_boughtIds.ToArray());
            if (OnEndIapEvent != null)
                OnEndIapEvent();
        }));
    }

    /// <summary>
    /// False, logging the cross-promotion, unless a test made a rewarded ad ready; then true, and
    /// OnAdsRewardAction is invoked a frame later.
    /// </summary>
    public bool ShowRewardAdOrShowCrossIfRewardNotReady(object arg)
    {
        if (!m_rewardAdReady)
        {
            Debug.Log("PluginManager: no rewarded ad ready, showing cross-promotion");
            return false;
        }
        m_rewardAdReady = false;
        Debug.Log("PluginManager: showing rewarded ad");
        StartCoroutine(Later(() =>
        {
            if (OnAdsRewardAction != null)
                OnAdsRewardAction("reward", 1, false);
        }));
        return true;
    }

    /// <summary>
    /// A desktop has no photo permission to refuse: always granted.
    /// </summary>
    public void RequestPermission()
    {
        if (OnPermissionAction != null)
            OnPermissionAction(true, 0);
    }

    internal void ImageSaved(bool succeeded)
    {
        Action handler = succeeded ? OnImageSaveSuccessed : OnImageSaveFailed;
        if (handler != null)
            handler();
    }

    IEnumerator Later(Action action)
    {
        yield return null;
        yield return null;
        action();
    }
}
