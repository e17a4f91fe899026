/*
 * Drives the racing HUD: side panels, score bar, map and camera buttons, and a starting-light
 * countdown. Init records each element's on-screen position, moves the elements off-screen and
 * subscribes to the popup message. Show slides them back and runs ShowCountDown, whose last step
 * sets the game's isRunning. While the game runs, Update writes the distance as the score, and
 * GameOver slides the HUD away and spawns the game-over popup. A pause from the app or from the
 * popup message opens a pause popup, and resuming runs the countdown again.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class RacingUIController : MonoBehaviour
{
    public RectTransform lightBar;
    public RectTransform left;
    public RectTransform right;
    public Sprite redLight;
    public Sprite greenLight;
    public RectTransform scoreBar;
    public Button buttonMap;
    public Button btnCamera;
    public RacingGameOverPop overPopPrefab;

    Text m_Score;

    RectTransform m_LightContent;
    float m_LeftPos;
    float m_RightPos;
    float m_LightPos;
    float m_ScorePos;
    float m_BtnMapSc;
    float m_CameraBtnSc;

    Transform m_pausePop;


    public void Init()
    {
        m_LeftPos = left.anchoredPosition.x;
        m_RightPos = right.anchoredPosition.x;
        m_LightContent = lightBar.Find("Content") as RectTransform;
        m_LightPos = m_LightContent.anchoredPosition.y;

        // Reset hides every light and parks the light content at y 760, the spot ShowCountDown
        // slides it in from.
        Reset();

        // The panels start 200 units outside their recorded positions; Show and GameOver tween
        // between the two.
        left.anchoredPosition = new Vector2(m_LeftPos - 200, left.anchoredPosition.y);
        right.anchoredPosition = new Vector2(m_RightPos + 200, right.anchoredPosition.y);

        m_Score = scoreBar.GetComponentInChildren<Text>();
        m_ScorePos = scoreBar.anchoredPosition.x;
        // An x of -120 is the score bar's hidden position, which GameOver also uses.
        scoreBar.anchoredPosition = new Vector2(-120, scoreBar.anchoredPosition.y);

        m_BtnMapSc = buttonMap.transform.localScale.x;
        buttonMap.transform.localScale = Vector3.zero;

        m_CameraBtnSc = btnCamera.transform.localScale.x;
        btnCamera.transform.localScale = Vector3.zero;



        Messenger.AddListener(GameManager.EVENT_POPUP, OnPopUp);

    }

    public void Reset()
    {
        lightBar.gameObject.SetActive(true);
        m_LightContent = lightBar.Find("Content") as RectTransform;
        for (int i = 0; i < m_LightContent.childCount; i++)
        {
            m_LightContent.GetChild(i).gameObject.SetActive(false);
        }
        m_LightContent.anchoredPosition = new Vector2(m_LightContent.anchoredPosition.x, 760);
    }

    public void Show()
    {
        left.DOAnchorPosX(m_LeftPos, 0.75f).SetDelay(0.5f).SetEase(Ease.OutBack);
        right.DOAnchorPosX(m_RightPos, 0.75f).SetDelay(0.5f).SetEase(Ease.OutBack);
        scoreBar.DOAnchorPosX(m_ScorePos, 0.75f).SetDelay(0.5f).SetEase(Ease.OutBack);

        buttonMap.enabled = false;
        buttonMap.transform.DOScale(m_BtnMapSc, 0.5f).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            buttonMap.enabled = true;
        });


        btnCamera.enabled = false;
        btnCamera.transform.DOScale(m_CameraBtnSc, 0.5f).SetDelay(0.35f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btnCamera.enabled = true;
        });

        StartCoroutine(ShowCountDown(0.2f));
    }

    void Update()
    {
        var gameController = RacingPageManager.Instance.gameController;
        if (gameController.isRunning)
        {
            // The score is whole metres travelled, so 12.9 shows as 12m.
            m_Score.text = Mathf.FloorToInt(gameController.carController.moveDistance) + "m";
        }
    }


    IEnumerator ShowCountDown(float delay = 0.2f)
    {
        // With delay 0.2, the countdown takes about 4.45 seconds in total: 0.2 + 0.75 for the
        // slide-in, then waits of 0.2 + 0.5 + 1 + 1 + 0.5, then 0.3 for the slide-out.
        yield return m_LightContent.DOAnchorPosY(m_LightPos, 0.75f).SetDelay(delay).SetEase(Ease.OutCirc).WaitForCompletion();
        yield return new WaitForSeconds(0.2f);
        // All lights turn red first, and the next steps turn lights 0, 1 and 2 green, so the
        // content needs at least three children.
        for (int i = 0; i < m_LightContent.childCount; i++)
        {
            m_LightContent.GetChild(i).GetComponent<Image>().sprite = redLight;
            m_LightContent.GetChild(i).gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlaySoundEffect("InGame/racing_car/1");
        m_LightContent.GetChild(0).GetComponent<Image>().sprite = greenLight;
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("InGame/racing_car/1");
        m_LightContent.GetChild(1).GetComponent<Image>().sprite = greenLight;
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlaySoundEffect("InGame/racing_car/1");
        m_LightContent.GetChild(2).GetComponent<Image>().sprite = greenLight;
        yield return new WaitForSeconds(0.5f);
        m_LightContent.DOAnchorPosY(760, 0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            lightBar.GetChild(0).gameObject.SetActive(false);
            lightBar.gameObject.SetActive(false);
            // The game starts moving only after the lights have left the screen.
            RacingPageManager.Instance.gameController.isRunning = true;
        });
    }

    public void GameOver()
    {
        scoreBar.DOAnchorPosX(-120f, 0.5f).SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(() =>
        {
            // Score Reset
            m_Score.text = "0m";
        });
        left.DOAnchorPosX(m_LeftPos - 200, 0.5f).SetEase(Ease.InBack);
        right.DOAnchorPosX(m_RightPos + 200, 0.5f).SetEase(Ease.InBack);

        if (overPopPrefab)
        {
            var over = Instantiate(overPopPrefab);
            over.transform.SetParent(transform);
            over.transform.localScale = Vector3.one;
            over.transform.localPosition = Vector3.zero;

            // The popup receives the floored distance, the same value the HUD showed.
            over.Show(Mathf.FloorToInt(RacingPageManager.Instance.gameController.carController.moveDistance));
        }
    }

    void OnPopUp()
    {
        // The popup message is handled like an app pause, so the same guards apply.
        OnApplicationPause(true);
    }

    void OnApplicationPause(bool flag)
    {
        // A non-null m_pausePop blocks a second pause popup, and an inactive lightBar means the
        // countdown has finished, so no pause is taken during the countdown.
        if (flag && m_pausePop == null)
        {
            if (RacingPageManager.Instance.gameController.isRunning)
            {
                if (!lightBar.gameObject.activeSelf)
                {
                    RacingPageManager.Instance.gameController.isRunning = false;
                    m_pausePop = Instantiate(Resources.Load<Transform>("PausePopUp"));
                    m_pausePop.SetParent(transform);
                    m_pausePop.localScale = Vector3.one;
                    m_pausePop.localPosition = Vector3.zero;
                    m_pausePop.GetComponentInChildren<Button>().onClick.AddListener(OnClickResume);
                }
            }
        }
    }

    void OnClickResume()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // The popup is removed after 0.5 seconds, but the reference is cleared now so a later
        // pause can open a new one.
        Destroy(m_pausePop.gameObject, 0.5f);
        m_pausePop = null;
        // Resuming runs the full countdown again, which sets isRunning when it ends.
        Reset();
        StartCoroutine(ShowCountDown(0.5f));
    }

    void OnDestroy()
    {
        // Pairs with the AddListener in Init, so the messenger keeps no callback to this destroyed
        // component.
        Messenger.RemoveListener(GameManager.EVENT_POPUP, OnPopUp);
    }
}
