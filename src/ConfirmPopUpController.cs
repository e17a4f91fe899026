/*
 * Shows a yes/no confirmation popup with an optional message and passes the answer to its
 * subscribers after the closing animation. Awake registers the newest popup as the static instance
 * and hides it. Show sets the text, resets the scale and plays the opening tweens. A click stores
 * the result and calls Close, which disables further clicks, shrinks the popup, then invokes
 * OnCallBack, clears it and destroys the object. CreateAlert finds its parent by the path
 * "/Canvas", not by tag.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ConfirmPopUpController : MonoBehaviour
{
    public static ConfirmPopUpController instance;

    public Image mask;
    public RectTransform container;
    public Text txtInfo;

    public event Action<bool> OnCallBack;

    bool m_result;

    void Awake()
    {
        instance = this;
        Color c = mask.color;
        c.a = 0;
        mask.color = c;
        container.localScale = Vector3.zero;
    }

    public void Show(string info, Action<bool> callBack)
    {
        // A null or empty message leaves the text that the prefab already holds.
        if (!string.IsNullOrEmpty(info))
        {
            txtInfo.text = info;
        }
        Messenger.DispatchEvent(GameManager.EVENT_POPUP);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1F);
        // Resetting the scale to zero means a repeated Show starts its grow animation from
        // nothing.
        container.localScale = Vector3.zero;
        OnCallBack += callBack;
        mask.DOFade(0.5F, 0.25F);
        container.DOScale(Vector3.one, 0.3F).SetEase(Ease.OutBack).SetDelay(0.2F);
    }
    
    public void OnClickYES()
    {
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
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1F);
        // Disabling the component here makes later YES or NO clicks no-ops while the popup
        // animates out.
        this.enabled = false;
        mask.DOFade(0, 0.25F);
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

    public static ConfirmPopUpController CreateAlert()
    {
        RectTransform inst = Resources.Load<RectTransform>("ConfirmPopUp");
        if (inst)
        {
            RectTransform r = Instantiate(inst);
            // Looks up a root object named Canvas by path; if none exists, the Find returns null
            // and this line throws.
            r.SetParent(GameObject.Find("/Canvas").transform);
            r.localScale = Vector3.one;
            r.localPosition = Vector3.zero;
            return r.GetComponent<ConfirmPopUpController>();
        }
        return null;
    }

    void OnDestroy()
    {
        // Only clears the static instance if it is still this popup, so a newer popup's
        // registration survives.
        if (instance == this)
            instance = null;
    }
}
