/*
 * Owns the repair page's HUD: map, camera and finish buttons, a bottom bar of tool buttons, a row
 * of light choices and a progress bar. Init must run first; it hides everything and records the
 * map and camera buttons' authored scales, which ShowAnim later restores. Tools unlock in a fixed
 * chain of wrench, pump, towel, light and brush. Each Enable method marks the previous tool done
 * with ShowOK and fades in the next one with a hint arrow. The light step swaps the tool row for
 * the lights and back, then unlocks the brush on a timer.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RepairUIController : MonoBehaviour
{
    public ProgressBar progressBar;
    public Button btnMap;
    public Button btnFinish;
    public Button btnCamera;
    public RectTransform bottomBar;
    public RectTransform bottomBarContent;
    public GameObject levelSelectPopup;
    public SpriteCollisionTriggerTool[] lights;

    public Transform arrowUIPrefab;

    public Button btnWrench;
    public Button btnPump;
    public Button btnTowel;
    public Button btnLight;
    public Button btnBursh;


    /// <summary>
    /// Authored x scales, captured in Init before zeroing, so ShowAnim can tween back to the
    /// designed size.
    /// </summary>
    private float m_MapBtnSc;
    private float m_CameraBtnSc;


    public void Init()
    {
        // Parks the bar at y -320; ShowBottomBar slides it to -20 and RemoveBottomBar to -330.
        Vector2 v = bottomBar.anchoredPosition;
        v.y = -320;
        bottomBar.anchoredPosition = v;

        for (int i = 0; i < bottomBarContent.childCount; i++)
        {
            bottomBarContent.GetChild(i).localScale = Vector3.zero;
        }

        m_MapBtnSc = btnMap.transform.localScale.x;
        btnMap.transform.localScale = Vector3.zero;

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].transform.localScale = Vector3.zero;
        }

        m_CameraBtnSc = btnCamera.transform.localScale.x;
        btnCamera.transform.localScale = Vector3.zero;
    }

    public void ShowAnim()
    {
        // Each button stays disabled while it scales in and is re-enabled in OnComplete, so it
        // cannot be clicked mid-tween; the camera button starts 0.25s later.
        btnMap.enabled = false;
        btnMap.transform.DOScale(m_MapBtnSc, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btnMap.enabled = true;
        });


        btnCamera.enabled = false;
        btnCamera.transform.DOScale(m_CameraBtnSc, 0.5f).SetDelay(0.25f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            btnCamera.enabled = true;
        });
    }

    public void ShowFinishButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/show");
        // Stays disabled until it has slid to x -56.
        btnFinish.enabled = false;
        (btnFinish.transform as RectTransform).DOAnchorPosX(-56, 0.5f).SetEase(Ease.OutBack).OnComplete(()=>
        {
            btnFinish.enabled = true;
            btnFinish.GetComponent<UITouchScale>().Anim();
        });
    }
    public void OnClickFinishButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Disabling first stops a second click from reopening the popup while the button slides to
        // x 60.
        btnFinish.enabled = false;
        (btnFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);
        levelSelectPopup.SetActive(true);
    }

    public void ShowBottomBar()
    {
        bottomBar.DOAnchorPosY(-20, 0.5f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            // Children pop in only after the bar arrives, staggered 0.15s apart, so child 3 starts
            // at 0.45s. The hint arrow goes on the first child after 0.5s.
            for (int i = 0; i < bottomBarContent.childCount; i++)
            {
                bottomBarContent.GetChild(i).DOScale(Vector3.one, 0.5f).SetDelay(0.15f * i).SetEase(Ease.OutBack);
            }

            AddArrowToUI(bottomBarContent.GetChild(0), Vector3.up * 80f, 2f, 0.5f);
        });
    }

    public void ShowLightsBar()
    {
        AudioManager.Instance.PlaySoundEffect("InGame/repair_shop/12 - Which light fits your car", 1f, 0.5f);
        for (int i = 0; i < bottomBarContent.childCount; i++)
        {
            // Tools shrink in 0.1s steps while lights start growing at 1s plus 0.15s each; with
            // five tools, the last tool is gone by 0.7s, before the first light appears.
            bottomBarContent.GetChild(i).DOScale(Vector3.zero, 0.3f).SetDelay(0.1f * i).SetEase(Ease.InBack);
        }

        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].transform.DOScale(Vector3.one, 0.5f).SetDelay(1f + 0.15f * i).SetEase(Ease.OutBack);
        }
    }

    public void HideLightsbar()
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].transform.DOScale(Vector3.zero, 0.3f).SetDelay(0.1f + 0.1f * i).SetEase(Ease.OutBack);
        }

        for (int i = 0; i < bottomBarContent.childCount; i++)
        {
            bottomBarContent.GetChild(i).DOScale(Vector3.one, 0.5f).SetDelay(1f + 0.15f * i).SetEase(Ease.OutBack);
        }
        // Invoke finds the method by name, so renaming EnableBursh silently stops the brush from
        // unlocking.
        Invoke("EnableBursh", 2.2f);
    }

    /// <summary>
    /// Each tool button needs an "Icon" child image and a UITouchScale component; both images fade
    /// from their current alpha to fully opaque.
    /// </summary>
    public void EnablePump()
    {
        AddArrowToUI(btnPump.transform, Vector3.up * 80f, 2f);
        ShowOK(btnWrench);
        btnPump.enabled = true;
        btnPump.GetComponent<Image>().DOFade(1f, 0.3f);
        btnPump.transform.Find("Icon").GetComponent<Image>().DOFade(1f, 0.3f);
        btnPump.GetComponent<UITouchScale>().Anim();
    }

    public void EnableTowel()
    {
        AddArrowToUI(btnTowel.transform, Vector3.up * 80f, 2f);
        ShowOK(btnPump);
        btnTowel.enabled = true;
        btnTowel.GetComponent<Image>().DOFade(1f, 0.3f);
        btnTowel.transform.Find("Icon").GetComponent<Image>().DOFade(1f, 0.3f);
        btnTowel.GetComponent<UITouchScale>().Anim();
    }

    public void EnableLights()
    {
        AddArrowToUI(btnLight.transform, Vector3.up * 80f, 2f);
        ShowOK(btnTowel);
        btnLight.enabled = true;
        btnLight.GetComponent<Image>().DOFade(1f, 0.3f);
        btnLight.transform.Find("Icon").GetComponent<Image>().DOFade(1f, 0.3f);
        btnLight.GetComponent<UITouchScale>().Anim();
    }

    public void EnableBursh()
    {
        AddArrowToUI(btnBursh.transform, Vector3.up * 80f, 2f);
        ShowOK(btnLight);
        btnBursh.enabled = true;
        btnBursh.GetComponent<Image>().DOFade(1f, 0.3f);
        btnBursh.transform.Find("Icon").GetComponent<Image>().DOFade(1f, 0.3f);
        btnBursh.GetComponent<UITouchScale>().Anim();
    }

    /// <summary>
    /// Marks a tool finished: both images drop to alpha 100/255 (about 0.39), the button is
    /// disabled, and child 1 is activated and pops from zero to its authored scale. It requires at
    /// least two children and an "IconParticle" prefab in Resources.
    /// </summary>
    void ShowOK(Button btn)
    {
        btn.GetComponent<Image>().color = new Color(1f, 1f, 1f, 100f / 255f);
        btn.transform.Find("Icon").GetComponent<Image>().color = new Color(1f, 1f, 1f, 100f / 255f);
        btn.enabled = false;

        Transform t = btn.transform.GetChild(1);
        t.gameObject.SetActive(true);
        Vector3 sc = t.localScale;
        t.localScale = Vector3.zero;
        t.DOScale(sc, 0.3f).SetEase(Ease.OutBack);

        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
        Transform particle = Instantiate(Resources.Load<Transform>("IconParticle"));
        particle.transform.SetParent(btn.transform);
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = Vector3.zero;
        Destroy(particle.gameObject, 3);
    }

    public void ToolOver()
    {
        // The brush is last in the chain, so it is marked done with no next tool to enable.
        ShowOK(btnBursh);
    }

    public void RemoveBottomBar()
    {
        bottomBar.DOAnchorPosY(-330, 0.75f).SetEase(Ease.InSine).SetDelay(1f);
    }

    public void GotoRacing()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.delay = 0.3f;
        loading.nextScene = "RacingPage";
    }

    public void GotoShow()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Loading loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.delay = 0.3f;
        loading.nextScene = "ShowPage";
    }

    /// <summary>
    /// Does nothing when no prefab is assigned. DestroyArrowUI finds the arrow by the "__tip" name;
    /// because Find returns a single match, a parent given two arrows keeps one of them.
    /// </summary>
    void AddArrowToUI(Transform parent, Vector3 pos, float scale = 2f, float delay = 0)
    {
        if(arrowUIPrefab)
        {
            Transform arrow = Instantiate(arrowUIPrefab);
            arrow.name = "__tip";
            arrow.SetParent(parent);
            arrow.localPosition = pos;
            arrow.localScale = Vector3.zero;
            arrow.DOScale(scale, 0.25f).SetDelay(delay).SetEase(Ease.OutBack);
        }
    }

    public void DestroyArrowUI(Transform parent)
    {
        Transform tip = parent.Find("__tip");
        if (tip)
        {
            tip.DOScale(0f, 0.25f).SetEase(Ease.InBack).OnComplete(()=> {
                Destroy(tip.gameObject);
            });
        }
    }

    public void ShowProgressBarUI()
    {
        (progressBar.transform as RectTransform).DOAnchorPosY(-125, 0.7f).SetEase(Ease.OutBack);
        // Progress resets instantly while the bar slides in to y -125.
        progressBar.progress = 0;
    }
    public void HideProgressBarUI(float delay = 0)
    {
        // Both branches slide the bar to y 100; the delay applies only when it is positive.
        if(delay > 0)
            (progressBar.transform as RectTransform).DOAnchorPosY(100, 0.7f).SetDelay(delay).SetEase(Ease.InBack);
        else
            (progressBar.transform as RectTransform).DOAnchorPosY(100, 0.7f).SetEase(Ease.InBack);
    }

    public void SetProgress(float value)
    {
        if (progressBar)
        {
            // Only the upper bound is clamped, so 1.3 becomes 1; the bar then tweens from its
            // current progress over 0.15s. A missing bar makes this a no-op.
            if (value > 1f)
                value = 1f;
            DOTween.To(x => { progressBar.progress = x; }, progressBar.progress, value, 0.15f);
        }
    }

    public void PlayProgressBarParticle()
    {
        // Plays the first Particle2DUGUI found under the bar, if there is one.
        Particle2DUGUI particle = progressBar.GetComponentInChildren<Particle2DUGUI>();
        if (particle)
            particle.Play();
    }
}
