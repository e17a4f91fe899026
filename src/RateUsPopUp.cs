/*
 * Rate-us pop-up that builds up in stages. Start hides every element and fades the mask in, then
 * pops the background at 0.2 seconds and the text at 0.3 seconds. When the text finishes, the
 * buttons pop in and the character rises back while fading in. Closing disables the component, so
 * later taps do nothing, and destroys the object after the exit tweens.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RateUsPopUp : MonoBehaviour {

    public Image mask;
    public Image person;

    public Transform container;
    public Transform bg;
    public Transform text;
    public Transform btnClose;
    public Transform btnRate;
    public Transform btnNotNow;

    void Start()
    {

        Messenger.DispatchEvent(GameManager.EVENT_POPUP);

        btnClose.localScale = Vector3.zero;
        btnRate.localScale = Vector3.zero;
        btnNotNow.localScale = Vector3.zero;
        bg.localScale = Vector3.zero;
        text.localScale = Vector3.zero;
        person.color = new Color(1,1,1,0);
        // The character is lowered 50 units here. The later tween reads its current y and adds 50,
        // which returns it to its starting position.
        person.transform.localPosition -= Vector3.up * 50;

        mask.color = new Color(0, 0, 0, 0);
        mask.DOFade(0.7f, 0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 0.2f);
        bg.DOScale(Vector3.one, 0.2f).SetDelay(0.2f).SetEase(Ease.OutBack);
        text.DOScale(Vector3.one, 0.2f).SetDelay(0.3f).SetEase(Ease.OutBack).OnComplete(() => {

            btnRate.transform.DOScale(Vector3.one, 0.3f).SetDelay(0.1f).SetEase(Ease.OutBack);
            btnNotNow.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            // The close button grows only to 0.3 scale, not full size.
            btnClose.transform.DOScale(Vector3.one * 0.3f, 0.3f).SetDelay(0.2f).SetEase(Ease.OutBack);

            person.transform.DOLocalMoveY(person.transform.localPosition.y + 50, 0.3f).SetDelay(0.1f);
            person.DOFade(1, 0.3f).SetDelay(0.1f);

        });
    }

    public void OnClickRateUs()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            PluginManager.Instance.internalSDk.rateUs();
        }
    }

    public void OnClickClose()
    {
        if (enabled)
        {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close", 1f, 0);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0);
            enabled = false;
            container.DOScale(0, 0.5f).SetEase(Ease.InBack);
            // The container shrinks over 0.5 seconds while the mask fades from 0.3 to 0.6 seconds;
            // then the object is destroyed.
            mask.DOFade(0, 0.3f).SetDelay(0.3f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }
    }
}
