/*
 * Shows the game-over popup as a staged DOTween sequence, then offers two exits. Start hides every
 * element. Show runs ShowAnim, which writes the score, pops the parts in and records the score,
 * and only then enables the buttons. The free button grants a reward, either at once when all
 * content is unlocked or through a rewarded-ad callback, and Close then asks RacingPageManager to
 * restart. The repair button closes the popup and loads the RepairPage scene, and either exit
 * clears enabled so repeated clicks do nothing.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class RacingGameOverPop : MonoBehaviour
{
    public Image mask;
    public Transform content;
    public Transform bg;
    public Transform photo;
    public Transform wrench;
    public Transform title;
    public Transform newRecord;
    public Transform text;
    public Transform btnFree;
    public Transform btnRepair;

    AdType m_adType;
    Image m_topMask;
    bool m_rewardSuccess;

    private void Start()
    {
        mask.color = new Color(1, 1, 1, 0);
        bg.localScale = Vector3.zero;
        photo.localScale = Vector3.zero;
        wrench.localScale = Vector3.zero;
        title.localScale = Vector3.zero;
        // newRecord starts at double size and fully transparent, so it can shrink into place while
        // fading in.
        newRecord.localScale = Vector3.one * 2;
        newRecord.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        text.localScale = Vector3.zero;
        btnFree.localScale = Vector3.zero;
        btnRepair.localScale = Vector3.zero;
        // The buttons stay disabled until ShowAnim finishes, so clicks during the intro are
        // ignored.
        btnFree.GetComponent<Button>().enabled = false;
        btnRepair.GetComponent<Button>().enabled = false;

        if (UnlockManager.instance.GetUnlockAllContent())
        {
            // With everything unlocked, the free button's first child is removed; OnFreeClick
            // likewise skips the ad in that case.
            Destroy(btnFree.GetChild(0).gameObject);
        }
    }

    public void Show(int score)
    {
        StartCoroutine(ShowAnim(score));
    }

    IEnumerator ShowAnim(int score)
    {
        text.GetComponentInChildren<Text>().text = "Score: " + score + "m";
        // Each yielded WaitForCompletion fixes the order of the stages; tweens that are not
        // yielded run alongside the next stage.
        yield return mask.DOFade(1, 0.5f).SetEase(Ease.InQuad).WaitForCompletion();
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1);
        bg.DOScale(1, 0.3f);
        yield return photo.DOScale(1, 0.3f).SetDelay(0.2f).SetEase(Ease.OutBack).WaitForCompletion();
        title.DOScale(1, 0.3f).SetEase(Ease.OutBack);
        yield return wrench.DOScale(1, 0.3f).SetDelay(0.05f).SetEase(Ease.OutBack).WaitForCompletion();
        text.DOScale(1, 0.3f);
        btnFree.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack);
        yield return btnRepair.DOScale(1.1f, 0.3f).SetEase(Ease.OutBack).SetDelay(0.1f).WaitForCompletion();
        // A true result from SaveRacingScore shows the new-record badge.
        if (GameManager.Instance.SaveRacingScore(score))
        {
            newRecord.DOScale(1, 0.5f);
            newRecord.GetComponent<Image>().DOFade(1, 0.5f);
        }
        btnFree.GetComponent<Button>().enabled = true;
        btnRepair.GetComponent<Button>().enabled = true;
        // Starting from 1.1, the free button pulses between 1.1 and 1.2 without end.
        btnFree.DOScale(1.2f, 0.8f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
    }


    public void OnFreeClick()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
            if (UnlockManager.instance.GetUnlockAllContent())
            {
                OnRewardsSuccess();
            }
            else
            {
                // The reward callback is set only when the plugin reports that it showed
                // something; plain assignment replaces any earlier callback.
                if (PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady(null))
                {
                    PluginManager.Instance.OnAdsRewardAction = OnAdsRewardHandler;
                }
            }
        }
    }

    void OnAdsRewardHandler(string itemName, int amount, bool isSkipped)
    {
        // The arguments are not inspected, so any reward callback counts as success.
        RemoveAllListeners();
        OnRewardsSuccess();
    }

    void OnAdsRemovedHandler(AdType adType)
    {
        // Events for other ad types are ignored.
        if (adType == this.m_adType)
        {
            RemoveAllListeners();
            OnRewardsSuccess();
        }
    }

    void OnAdsFailedHandler(AdType adType)
    {
        if (adType == this.m_adType)
        {
            RemoveAllListeners();
            CancelInvoke("Timeout");
            PluginManager.Instance.internalSDk.popAlertDialog("The rewarding ads is not avaliable,please check your network settings & try again later.");
            if (this.m_topMask)
            {
                Destroy(this.m_topMask.gameObject);
            }
        }
    }

    void OnAdsShowHandler(AdType adType)
    {
        if (adType == this.m_adType)
        {
            PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
            CancelInvoke("Timeout");
        }
    }

    void Timeout()
    {
        RemoveAllListeners();
        PluginManager.Instance.internalSDk.popAlertDialog("The rewarding ads is not avaliable,please check your network settings & try again later.");
        if (this.m_topMask)
        {
            Destroy(this.m_topMask.gameObject);
        }
    }

    void RemoveAllListeners()
    {
        PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
        PluginManager.Instance.OnAdsFailedHandler -= OnAdsFailedHandler;
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShowHandler;
    }

    void OnRewardsSuccess()
    {
        // Close's completion callback reads this flag to decide whether to restart.
        m_rewardSuccess = true;
        RemoveAllListeners();
        Close();
    }

    public void OnRepairClick()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
            // Clearing enabled makes OnFreeClick and OnRepairClick ignore further clicks while the
            // popup closes.
            enabled = false;
            mask.DOFade(0, 0.25f).SetDelay(0.2f);
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1);
            content.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(gameObject);
                // Destroy takes effect at the end of the frame, so the rest of this callback still
                // runs and spawns the Loading object that carries the next scene name.
                var loading = Instantiate(Resources.Load<Loading>("Loading"));
                loading.delay = 0.1f;
                loading.nextScene = "RepairPage";
            });
        }
    }

    void Close()
    {
        enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1);
        mask.DOFade(0, 0.25f).SetDelay(0.2f);
        content.DOScale(0, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(gameObject);
            // Only a popup closed after a reward restarts the race.
            if (m_rewardSuccess)
            {
                RacingPageManager.Instance.Restart();
            }
        });
    }
}
