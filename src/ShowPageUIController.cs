/*
 * Controls the show page's buttons. Init collapses them all to zero scale and records the car wash
 * button's scale first. ShowAnim pops the map and camera buttons to 0.35 and staggers the bottom
 * bar's children. Two seconds later, ShowNext brings the three mode buttons back to the recorded
 * scale. OnUnlockAds removes the Lock markers and enables those toggles. Each Goto method starts a
 * Loading prefab aimed at another scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShowPageUIController : MonoBehaviour
{
    public Transform btnMap;
    public Transform btnCamera;
    public Transform bottomAnchor;

    public RectTransform btnCarWash;
    public RectTransform btnDecora;
    public RectTransform btnRacing;

    private Vector3 m_btnSc;

    public void Init()
    {
        btnMap.localScale = Vector3.zero;
        btnCamera.localScale = Vector3.zero;
        for (var i = 0; i < bottomAnchor.childCount; i++)
        {
            bottomAnchor.GetChild(i).localScale = Vector3.zero;
        }
        // Only btnCarWash's original scale is saved, and all three mode buttons are restored to
        // that value in ShowNext.
        m_btnSc = btnCarWash.localScale;
        btnCarWash.localScale = Vector3.zero;
        btnDecora.localScale = Vector3.zero;
        btnRacing.localScale = Vector3.zero;
    }

    public void ShowAnim()
    {
        btnMap.DOScale(0.35f, 0.5F).SetEase(Ease.OutBack);
        btnCamera.DOScale(0.35f, 0.5F).SetEase(Ease.OutBack);
        for (var i = 0; i < bottomAnchor.childCount; i++)
        {
            // Each child waits 0.15 s longer than the one before it; for example, child 0 starts
            // at 0.5 s and child 2 at 0.8 s.
            bottomAnchor.GetChild(i).DOScale(1F, 0.5F).SetEase(Ease.OutBack).SetDelay(0.15F * i + 0.5F);
        }
        // ShowNext is called by name after 2 s, once the bottom bar's animations have had time to
        // play.
        Invoke("ShowNext", 2);
    }

    void ShowNext()
    {
        btnCarWash.DOScale(m_btnSc, 0.4F).SetEase(Ease.OutBack);
        btnDecora.DOScale(m_btnSc, 0.4F).SetEase(Ease.OutBack).SetDelay(0.1F);
        btnRacing.DOScale(m_btnSc, 0.4F).SetEase(Ease.OutBack).SetDelay(0.2F);
    }

    public void OnUnlockAds()
    {
        for (var i = 0; i < bottomAnchor.childCount; i++)
        {
            Transform tgt = bottomAnchor.GetChild(i);
            Transform transLock = tgt.Find("Lock");
            // Children without a Lock child are skipped. Destroy takes effect at the end of the
            // frame, and the Toggle is enabled straight away.
            if (transLock)
            {
                Destroy(transLock.gameObject);
                tgt.GetComponent<Toggle>().interactable = true;
            }
        }
    }

    public void GotoWashpage()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // The Loading instance is given its target scene and a 0.2 s delay; the three Goto methods
        // differ only in the scene name.
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "CleanCarPage";
        loading.delay = 0.2F;
    }

    public void GotoRacingPage()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "RacingPage";
        loading.delay = 0.2F;
    }

    public void GotoDecoraPage()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "DecoraPage";
        loading.delay = 0.2F;
    }
}
