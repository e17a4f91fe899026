/*
 * Shows a purchase pop-up that sells two unlock products, a full version and an all-content pack,
 * and offers a restore. Start subscribes to PluginManager's purchase events and OnDestroy
 * unsubscribes, so results reach this pop-up only while it exists. A button sends a purchase or
 * restore request. The success event later comes back into OnPurchaseSuccess or
 * OnRestoreQuerySuccess, which hand off to the two unlock methods; these persist through
 * UnlockManager and broadcast EVENT_UNLOCK_CONTENT. The component's enabled flag gates every
 * button, and Close clears it before the exit tweens run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IapPopUp : MonoBehaviour {

    public Image mask;
    public Transform container;
    public Transform p1;
    public Transform p2;

    private System.Action callBack;

    void Start()
    {
        Messenger.DispatchEvent(GameManager.EVENT_POPUP);
        AddIapListener();
        mask.color = new Color(0,0,0,0);
        mask.DOFade(0.6f, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0.2f);
    }

    public void OnAnimOver()
    {
        // Removing the Animator stops it driving these transforms. Then p1 and p2 pulse between
        // their scale and 0.96, one second each way, forever; p2 starts 0.2 seconds later, so the
        // two pulse out of step.
        Destroy(GetComponent<Animator>());
        p1.DOScale(0.96f, 1).SetDelay(1).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        p2.DOScale(0.96f, 1).SetDelay(1.2f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }

    public void OnClickGetFullVersion()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                // Only the request is sent here; the unlock happens when PluginManager raises
                // OnPurchaseSuccessEvent with this id.
                PluginManager.Instance.PurchaseById(UnlockManager.full_version, SkuType.consume);
            }
        }
    }

    public void OnClickGetAllContent()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            if (UnlockManager.instance.GetUnlockAllContent())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");
            }
            else
            {
                PluginManager.Instance.PurchaseById(UnlockManager.all_content, SkuType.consume);
            }
        }
    }

    public void OnClickRestore()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            if (UnlockManager.instance.GetUnlockFullVersion())
            {
                PluginManager.Instance.internalSDk.popAlertDialog("You've already purchased all items.");

            }
            else
            {
                PluginManager.Instance.RestoreAllPurchases();

            }
        }
    }

    public void OnClickClose()   
   {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            Close();
        }
    }

    private void Close()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1f, 0);
        callBack = null;
        // Disabling first turns further button taps into no-ops during the exit. The container
        // shrinks from 0.3 to 0.8 seconds and the mask fades from 0.5 to 0.8 seconds, after which
        // the object is destroyed.
        enabled = false;
        container.DOScale(0, 0.5f).SetDelay(0.3f).SetEase(Ease.InBack);
        mask.DOFade(0, 0.3f).SetDelay(0.5f).OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }

    private void AddIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
    }

    private void RemoveIapListener()
    {
        PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
        PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
        PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
    }

    void OnPurchaseSuccess(string iapId)
    {
        if (iapId.Equals(UnlockManager.full_version))
        {
            UnlockedFullVersion();
        }
        else if (iapId.Equals(UnlockManager.all_content))
        {
            UnlockAllContent();
        }
    }

    void OnPurchaseFailed(string iapId)
    {
    }

    void OnPurchaseCancelled(string iapId)
    {
    }


    void OnRestoreFailed(string iapId)
    {
    }

    void OnRestoreQuerySuccess(string[] iapIds)
    {
        // Null or empty arrays do nothing. Entries are checked in order: the first full_version
        // entry unlocks it and stops the loop, so all_content entries before it are applied and
        // any after it are skipped.
        if(iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                if (iapId.Equals(UnlockManager.full_version))
                {
                    UnlockedFullVersion();
                    break;
                }
                else if (iapId.Equals(UnlockManager.all_content))
                {
                    UnlockAllContent();
                }
            }
        }
    }

    void OnProductRequestBegin()
    {
        // Blocks the screen while a store request runs; OnProductRequestEnd removes the layer.
        BlockLayer.Show("BlockLayer");
    }

    void OnProductRequestEnd()
    {
        BlockLayer.Remove(0.5f);
    }

    void OnProductsNotReady()
    {
    }

    private void UnlockedFullVersion()
    {
        // The guard makes repeated success or restore events harmless, because the save, the
        // ad-removal flag and the broadcast happen only on the first unlock.
        if (!UnlockManager.instance.GetUnlockFullVersion())
        {
            UnlockManager.instance.SaveUnlockFullVersion();
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_CONTENT);
        }
    }

    private void UnlockAllContent()
    {
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
            UnlockManager.instance.SaveUnlockAllContent();
            Messenger.DispatchEvent(GameManager.EVENT_UNLOCK_CONTENT);
        }
    }

    void OnDestroy()
    {
        // Drops the four handlers added in Start, so PluginManager stops invoking this destroyed
        // pop-up.
        RemoveIapListener();
    }
}
