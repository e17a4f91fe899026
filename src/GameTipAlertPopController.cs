/*
 * Shows a single-button tip popup with the given text and runs a parameterless callback once it
 * has closed. CreateAlert instantiates it under the Canvas found by tag. Show fills in the text
 * and plays the opening tweens. OnClickClose calls Close, which disables the component, plays the
 * shrink animation and, on completion, invokes the callback and destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTipAlertPopController : MonoBehaviour
{
    public static GameTipAlertPopController instance;

    public event Action OnCallBack;

    public Image mask;
    public RectTransform container;
    public Text word;

    void Awake()
    {
        instance = this;
        Color c = mask.color;
        c.a = 0;
        mask.color = c;
        container.localScale = Vector3.zero;
    }

    public void Show(string tip, Action callBack)
    {
        Messenger.DispatchEvent(GameManager.EVENT_POPUP);
        // The text is replaced every time, even with null or an empty string.
        word.text = tip;
        mask.DOFade(0.5F, 0.25F);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1F);
        container.DOScale(Vector3.one, 0.3F).SetEase(Ease.OutBack).SetDelay(0.2F);
        OnCallBack += callBack;
    }

    public void OnClickClose()
    {
        if (this.enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1F);
            Close();
        }
    }

    void Close()
    {
        // Stops repeated close clicks during the animation, because OnClickClose checks enabled.
        this.enabled = false;
        mask.DOFade(0, 0.25F);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1F);
        // The callback fires only after the 0.3 s shrink completes, just before the object is
        // destroyed.
        container.DOScale(Vector3.zero, 0.3F).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (OnCallBack != null)
            {
                OnCallBack();
            }
            Destroy(this.gameObject);
        });
    }

    public static GameTipAlertPopController CreateAlert()
    {
        RectTransform inst = Resources.Load<RectTransform>("GameTipAlertPop");
        if (inst)
        {
            RectTransform r = Instantiate(inst);
            r.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            r.localScale = Vector3.one;
            r.localPosition = Vector3.zero;
            return r.GetComponent<GameTipAlertPopController>();
        }
        return null;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
