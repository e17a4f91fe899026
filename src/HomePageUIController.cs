/// <summary>
/// Home page UI controller.
/// </summary>
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HomePageUIController : MonoBehaviour
{
    public RectTransform logo;
    public RectTransform btnPlay;
    public RectTransform btnShop;
    public RectTransform btnSound;
    public RectTransform btnPrivacy;
    public RectTransform btnRateus;

    /// <summary>
    /// Resting positions are captured in Start before the elements are moved out of place, and
    /// ShowLogo uses them as tween targets.
    /// </summary>
    Vector2 m_logoPos;
    Vector2 m_shopPos;
    Vector2 m_soundPos;
    Vector2 m_privacyPos;
    Vector2 m_rateUsPos;
	
    void Start ()
    {
        m_logoPos = logo.anchoredPosition;
        m_shopPos = btnShop.anchoredPosition;
        m_soundPos = btnSound.anchoredPosition;
        m_privacyPos = btnPrivacy.anchoredPosition;
        m_rateUsPos = btnRateus.anchoredPosition;

        // Moves the top buttons 200 units up and the side buttons 200 units left so ShowLogo can
        // slide them back in. These lines must stay after the positions are stored.
        btnSound.anchoredPosition = btnSound.anchoredPosition + Vector2.up * 200f;
        btnPrivacy.anchoredPosition = btnPrivacy.anchoredPosition + Vector2.up * 200f;
        btnShop.anchoredPosition = btnShop.anchoredPosition + Vector2.left * 200f;
        btnRateus.anchoredPosition = btnRateus.anchoredPosition + Vector2.left * 200f;

        logo.anchoredPosition = new Vector2(logo.anchoredPosition.x, 147f);

        btnPlay.localScale = Vector3.zero;
        // The play button starts hidden at zero scale until ShowPlayButton pops it in.
        btnPlay.gameObject.SetActive(false);

        int audio = PlayerPrefs.GetInt("audio", 1);
        // When the toggle is on, sound is muted: a stored "audio" of 0 turns it on, and the
        // default 1 leaves it off. The listener is added after isOn is set, so this first
        // assignment does not run OnAudioChange.
        btnSound.GetComponent<Toggle>().isOn = (audio == 0);
        btnSound.GetComponent<Toggle>().onValueChanged.AddListener(OnAudioChange);
    }

    public void OnClickShop()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        Transform iapPopUp = Instantiate<Transform>(Resources.Load<Transform>("IapPopUp"));
        iapPopUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        iapPopUp.localScale = Vector3.one;
        iapPopUp.localPosition = Vector3.zero;
    }

    void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSound.GetComponent<Toggle>().isOn = flag;

        // Muted is stored as 0 and sound on as 1, which is the same value LaunchManager later
        // writes straight into AudioListener.volume.
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);

        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }

    public void ShowLogo()
    {
        AudioManager.Instance.PlayMusic("InGame/title", 1f, false, true);
        // The button slides start only after the 0.5 second logo drop completes. The logo then
        // bobs 10 units up and down with no end, each half taking 1.25 seconds.
        logo.DOAnchorPosY(m_logoPos.y, 0.5f).SetEase(Ease.OutBack).OnComplete(()=> {
            logo.DOAnchorPosY(m_logoPos.y + 10f, 1.25f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            btnPrivacy.DOAnchorPos(m_privacyPos, 0.5f);
            btnSound.DOAnchorPos(m_soundPos, 0.5f);
            btnShop.DOAnchorPos(m_shopPos, 0.5f);
            btnRateus.DOAnchorPos(m_rateUsPos, 0.5f);
        });
    }

    public void ShowPrivacy()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Application.OpenURL("http://www.studio.example/privacy/");
    }

    public void ShowRateus()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        RateUsPopUp rateus = Instantiate<RateUsPopUp>(Resources.Load<RateUsPopUp>("RateUsPopUp"));
        rateus.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        rateus.transform.localScale = Vector3.one;
        rateus.transform.localPosition = Vector3.zero;
    }

    public void ShowPlayButton()
    {
        btnPlay.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/show");
        btnPlay.transform.DOScale(1f, 0.75f).SetEase(Ease.OutBack);
    }
}
