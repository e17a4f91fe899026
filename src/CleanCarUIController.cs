/*
 * Drives the car-cleaning level's UI with DOTween animations: the map and camera buttons, the
 * finish button, a progress bar, and a bottom tool bar whose six tool buttons unlock one at a
 * time. Init parks the widgets off screen or at zero scale, and the Show methods animate them in.
 * The tool steps run in a chain. ShowBottomBar reveals the first group of tools, and EnableBrash,
 * EnableSpong, ShowGroup2Buttons, EnableTowel, EnableWax and ToolOver each tick off the previous
 * tool through ShowOK and unlock the next. Arrow hints are child objects named "__tip", so
 * AddArrowToUI and DestroyArrowUI share that name.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CleanCarUIController : MonoBehaviour
{
    public ProgressBar progressBar;
    public Button btnMap;
    public Button btnFinish;
    public Button btnCamera;
    public RectTransform bottomBar;
    public Button btnSparyGun;
    public Button btnBrash;
    public Button btnSpong;
    public Button btnWashBrash;
    public Button btnTowel;
    public Button btnWax;
    public GameObject levelSelectPopup;
    /// <summary>
    /// Instantiated by AddArrowToUI; when it is unassigned, no arrows are created.
    /// </summary>
    public Transform arrowUIPrefab;//如果按钮是新解锁出来的，会添加arrowUIPrefab

    /// <summary>
    /// Captured in Init before the buttons are zeroed, so ShowAnim can scale them back to their
    /// design size.
    /// </summary>
    private float m_MapBtnSc;
    private float m_CameraBtnSc;

    public void Init()
    {
        // Moves the bar to -315, the same Y that RemoveBottomBar uses, so it starts hidden below
        // the screen.
        var basePos = bottomBar.anchoredPosition;
        basePos.y = -315f;
        bottomBar.anchoredPosition = basePos;

        // Init must run before ShowAnim; otherwise these fields stay 0 and the buttons grow to
        // nothing.
        m_MapBtnSc = btnMap.transform.localScale.x;
        btnMap.transform.localScale = Vector3.zero;

        m_CameraBtnSc = btnCamera.transform.localScale.x;
        btnCamera.transform.localScale = Vector3.zero;

    }

    //设置地图和相机按钮显示动画
    public void ShowAnim()
    {
        // Turning off the Button component blocks clicks until the pop-in tween completes.
        btnMap.enabled = false;
        btnMap.transform.DOScale(m_MapBtnSc, 0.5f).SetEase(Ease.OutBack).OnComplete
            (
                () => { btnMap.enabled = true; }
            );

        btnCamera.enabled = false;
        // The 0.25 s delay staggers the camera button behind the map button.
        btnCamera.transform.DOScale(m_CameraBtnSc, 0.5f).SetDelay(0.25f).SetEase(Ease.OutBack).OnComplete
            (
                () => { btnCamera.enabled = true; }
            );
    }

    //显示完成按钮显示动画
    public void ShowFinishButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/show");

        // The button slides in to x = -56 and becomes clickable only after it lands.
        btnFinish.enabled = false;

        (btnFinish.transform as RectTransform).DOAnchorPosX(-56f, 0.5f).SetEase(Ease.OutBack).OnComplete
            (
                () =>
                {
                    btnFinish.enabled = true;
                    btnFinish.GetComponent<UITouchScale>().Anim();
                }
             );
    }

    //完成清洁按钮,离开本关 点击
    public void OnClickFinishButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");

        // Disabled at once so a second tap during the 0.5 s slide-out to x = 60 does nothing.
        btnFinish.enabled = false;

        (btnFinish.transform as RectTransform).DOAnchorPosX(60f, 0.5f).SetEase(Ease.InBack);

        levelSelectPopup.SetActive(true);
    }

    //显示底部工具栏
    public void ShowBottomBar()
    {
        // The first tool group appears only after the bar reaches y = -5.
        bottomBar.DOAnchorPosY(-5f, 0.5f).SetEase(Ease.OutQuad).OnComplete(() => ShowGroup1Buttons());
    }

    //显示底部按钮显示动画
    private void ShowGroup1Buttons()
    {
        //先把三个按钮禁用
        btnSparyGun.enabled =
        btnBrash.enabled =
        btnSpong.enabled = false;

        //显示第一个按钮
        btnSparyGun.transform.DOLocalMoveY(344, 0.6f).SetEase(Ease.OutBack).OnComplete
            (() =>
            {
                // Only the spray gun becomes clickable here. The brush and sponge stay disabled
                // until EnableBrash and EnableSpong unlock them.
                btnSparyGun.enabled = true;
                btnSparyGun.GetComponent<UITouchScale>().Anim();
                AddArrowToUI(btnSparyGun.transform, Vector3.up * 100f);
            });

        //显示第二个按钮
        btnBrash.transform.DOLocalMoveY(350, 0.6f).SetEase(Ease.OutBack).SetDelay(0.2f).OnComplete
            (() => { btnBrash.GetComponent<UITouchScale>().Anim(); });

        //显示第三个按钮
        btnSpong.transform.DOLocalMoveY(350, 0.6f).SetEase(Ease.OutBack).SetDelay(0.4f).OnComplete
            (() => { btnSpong.GetComponent<UITouchScale>().Anim(); });
    }

    //启动第二个按钮，并添加按钮添加动效
    public void EnableBrash()
    {
        // Unlocking a tool also ticks off the one before it. Here the spray gun is ticked.
        AddArrowToUI(btnBrash.transform, Vector3.up * 100f);//添加箭头

        ShowOK(btnSparyGun);

        btnBrash.enabled = true;

        btnBrash.GetComponent<Image>().DOFade(1, 0.3f);

        btnBrash.GetComponent<UITouchScale>().Anim();
    }

    //启动第三个按钮，并添加按钮添加动效
    public void EnableSpong()
    {
        AddArrowToUI(btnSpong.transform, Vector3.up * 100f);//添加箭头

        ShowOK(btnBrash);

        btnSpong.enabled = true;

        btnSpong.GetComponent<Image>().DOFade(1, 0.3f);

        btnSpong.GetComponent<UITouchScale>().Anim();
    }

    //启动冲洗刷按钮，并添加按钮添加动效
    public void EnableWashBrash()
    {
        AddArrowToUI(btnWashBrash.transform, Vector3.up * 100f);//添加箭头

        btnWashBrash.enabled = true;
        btnWashBrash.GetComponent<Image>().DOFade(1, 0.3f);
        btnWashBrash.GetComponent<UITouchScale>().Anim();
    }

    //启动擦拭按钮，并添加按钮添加动效
    public void EnableTowel()
    {
        // The wash-brush tick plays no progress-bar particle, and no arrow is added to the towel.
        ShowOK(btnWashBrash, false);

        btnTowel.enabled = true;

        btnTowel.GetComponent<Image>().DOFade(1, 0.3f);
        btnTowel.GetComponent<UITouchScale>().Anim();
    }

    //启动打蜡，并添加按钮添加动效
    public void EnableWax()
    {
        AddArrowToUI(btnWax.transform, Vector3.up * 100f);//添加箭头

        ShowOK(btnTowel);

        btnWax.enabled = true;

        btnWax.GetComponent<Image>().DOFade(1, 0.3f);

        btnWax.GetComponent<UITouchScale>().Anim();
    }

    //添加箭头的特效
    private void AddArrowToUI(Transform parent, Vector3 pos, float scale = 2f)
    {
        // Unity's bool conversion of the object is false when the prefab is unassigned or
        // destroyed.
        if (arrowUIPrefab)
        {
            var itemArrow = Instantiate(arrowUIPrefab);
            // This fixed name is what DestroyArrowUI searches for among the parent's direct
            // children.
            itemArrow.name = "__tip";
            itemArrow.SetParent(parent);
            itemArrow.localPosition = pos;
            // Starts at zero and grows to the given scale, 2 by default, over 0.25 s.
            itemArrow.localScale = Vector3.zero;
            itemArrow.DOScale(scale, 0.25f).SetEase(Ease.OutBack);
        }
    }

    //删除箭头特效
    public void DestroyArrowUI(Transform parent)
    {
        // Transform.Find checks direct children only, so the arrow must still be parented to this
        // button.
        var item = parent.Find("__tip");
        if (item)
        {
            item.DOScale(0, 0.25f).SetEase(Ease.InBack).OnComplete(() => { Destroy(item.gameObject); });
        }
    }

    //整个流程完成
    public void ToolOver()
    {
        ShowOK(btnWax);

        // A delay of 1 s lets the wax tick animation play before the bar slides up.
        HideProgressBarUI(1);
    }

    //将按钮的底色变浅，并把按钮禁用掉 （关卡步骤完成显示打勾图片）
    private void ShowOK(Button btn, bool playProgressParticle = true)
    {
        if (playProgressParticle)
        {
            PlayProgressBarParticle();
        }

        //把底色变浅
        btn.GetComponent<Image>().color = new Color(1, 1, 1, 0.3921569f);

        // A done button stays disabled, and its first child is treated as the tick image.
        btn.enabled = false;
        var ok = btn.transform.GetChild(0);
        ok.gameObject.SetActive(true);
        // Keeps the tick's authored scale so it can pop in from zero and return to that size.
        var scale = ok.localScale;
        ok.localScale = Vector3.zero;
        ok.DOScale(scale, 0.3f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/congratulations");

        // Loaded from Resources by name, played on the button, and destroyed after 3 seconds.
        var p = Instantiate(Resources.Load<Transform>("IconParticle"));
        p.SetParent(btn.transform);
        p.localScale = Vector3.one;
        p.localPosition = Vector3.zero;
        Destroy(p.gameObject, 3);
    }

    //显示第二组按钮
    public void ShowGroup2Buttons()
    {
        //把第三个按钮的OK显示出来
        ShowOK(btnSpong);

        // Timeline: group 1 shrinks from 1 s, and group 2 rises at 2 s, 2.2 s and 2.4 s.
        float delay = 1f;
        //隐藏第一组按钮
        btnSparyGun.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).SetDelay(delay);
        btnBrash.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).SetDelay(delay);
        btnSpong.transform.DOScale(0, 0.5f).SetEase(Ease.InBack).SetDelay(delay);

        //把按钮属性设置为默认不能点击
        btnWashBrash.enabled =
        btnTowel.enabled =
        btnWax.enabled = false;

        delay += 1f;
        //显示冲洗按钮
        btnWashBrash.transform.DOLocalMoveY(350, 0.6f).SetEase(Ease.OutBack).SetDelay(delay).OnComplete
            (() =>
            {
                btnWashBrash.enabled = true;
                btnWashBrash.GetComponent<UITouchScale>().Anim();
                // When the wash brush lands, EnableWashBrash adds its arrow and fades its image
                // in.
                EnableWashBrash();
            });

        //显示擦按钮
        btnTowel.transform.DOLocalMoveY(350, 0.6f).SetEase(Ease.OutBack).SetDelay(delay + 0.2f).OnComplete
            (() => { btnTowel.GetComponent<UITouchScale>().Anim(); });

        //显示打蜡按钮
        btnWax.transform.DOLocalMoveY(350, 0.6f).SetEase(Ease.OutBack).SetDelay(delay + 0.4f).OnComplete
            (() => { btnWax.GetComponent<UITouchScale>().Anim(); });
    }

    //隐藏底部工具栏
    public void RemoveBottomBar()
    {
        // Waits 1 s, then slides the bar back to its hidden Init position.
        bottomBar.DOAnchorPosY(-315f, 0.75f).SetEase(Ease.InSine).SetDelay(1f);
    }
    
    //切换场景 - 装饰关
    public void OnClickDecorateLevel()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        var loading = Instantiate(Resources.Load<Loading>("Loading"));
        // Both fields are set on the new Loading instance in the same frame it is created.
        loading.delay = 0.3f;
        loading.nextScene = "DecoraPage";
    }

    //切换场景 - 竞赛关
    public void OnClickRacingLevel()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        var loading = Instantiate(Resources.Load<Loading>("Loading"));
        loading.delay = 0.3f;
        loading.nextScene = "RacingPage";

    }

    //-----------------进度条-----------------

    //显示进度条UI
    public void ShowProgressBarUI()
    {
        (progressBar.transform as RectTransform).DOAnchorPosY(-125f, 0.7f).SetEase(Ease.OutBack);
        // Resetting to 0 makes each cleaning stage start its bar empty.
        progressBar.progress = 0;
    }

    //隐藏进度条UI
    public void HideProgressBarUI(float delay = 0f)
    {
        // Only a positive delay adds SetDelay. Zero or a negative value hides the bar at once.
        if (delay > 0)
        {
            (progressBar.transform as RectTransform).DOAnchorPosY(100f, 0.7f).SetDelay(delay).SetEase(Ease.InBack);
        }
        else
        {
            (progressBar.transform as RectTransform).DOAnchorPosY(100f, 0.7f).SetEase(Ease.InBack);
        }
    }

    //设置进度信息 0~1
    public void SetProgress(float value)
    {
        if (progressBar)
        {
            // Only the upper bound is clamped. For example, 1.3 becomes 1, while values below 0
            // pass through unchanged.
            if (value > 1) value = 1;
            // Tweens from the bar's current value to the target over 0.15 s, so frequent calls
            // each start from wherever the last tween had reached.
            DOTween.To(x => progressBar.progress = x, progressBar.progress, value, 0.15f);
        }
    }

    //播放进度条粒子
    public void PlayProgressBarParticle()
    {
        // Searches the bar and its children. If no particle component is found, nothing plays.
        var particle = progressBar.GetComponentInChildren<Particle2DUGUI>();
        if (particle)
        {
            particle.Play();
        }
    }
}
