/*
 * Shows a yes/no popup that is loaded from Resources, placed under the Canvas found by tag,
 * animated in and out with DOTween, and reports the player's choice to its subscribers.
 * CreateAlert builds the popup and Show then plays the opening animation and registers the
 * callback. OnClickYES or OnClickNO stores the answer and calls Close. Close disables the
 * component, plays the closing animation, and only when that animation completes does it invoke
 * OnCallBack with the stored answer, clear it and destroy the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class BackMapAlertPopController : MonoBehaviour
{
    public static BackMapAlertPopController instance;

    public event Action<bool> OnCallBack;

    public Image mask;
    public RectTransform container;
    bool m_result;

    /// <summary>
    /// Starts the popup invisible, with the mask at alpha 0 and the container at zero scale, so the
    /// tweens in Show grow it from nothing.
    /// </summary>
    void Awake()
    {
        Color c = mask.color;
        c.a = 0;
        mask.color = c;
        container.localScale = Vector3.zero;
    }

    public void Show(Action<bool> callBack)
    {
        Messenger.DispatchEvent(GameManager.EVENT_POPUP);
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        if (canvas) {
            canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);
        }
        // The mask fades to half alpha over 0.25 s, and the panel then scales up with an overshoot
        // after a 0.2 s delay.
        mask.DOFade(0.5F, 0.25F);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1F);
        container.DOScale(Vector3.one, 0.3F).SetEase(Ease.OutBack).SetDelay(0.2F);
        // Each call to Show adds another subscriber, and every subscriber runs once when the popup
        // closes.
        OnCallBack += callBack;
    }

    public void OnClickYES()
    {
        // Close sets enabled to false, so a second click during the closing animation is ignored
        // and the callback cannot fire twice.
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1F);
            m_result = true;
            Close();
        }
    }
    public void OnClickNO()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1F);
            m_result = false;
            Close();
        }
    }

    void Close()
    {
        this.enabled = false;
        mask.DOFade(0, 0.25F);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1F);
        // The callback runs only after the 0.3 s shrink finishes, and handlers are cleared before
        // the object is destroyed.
        container.DOScale(Vector3.zero, 0.3F).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnCallBack != null)
            {
                OnCallBack(m_result);
            }
            OnCallBack = null;
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Returns null if the prefab is not found, so callers must check the result before calling
    /// Show.
    /// </summary>
    public static BackMapAlertPopController CreateAlert()
    {
        RectTransform inst = Resources.Load<RectTransform>("BackMapAlertPop");
        if (inst)
        {
            RectTransform r = Instantiate(inst);
            r.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            r.localScale = Vector3.one;
            r.localPosition = Vector3.zero;
            return r.GetComponent<BackMapAlertPopController>();
        }
        return null;
    }

    void OnDestroy()
    {
        instance = null;
    }
}
