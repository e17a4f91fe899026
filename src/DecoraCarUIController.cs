/*
 * Animates the car-decorating screen's UI with DOTween. Init shrinks the map button, the camera
 * button and the first-bar icons to zero scale and drops the first icon bar offscreen; ShowAnim
 * and ShowFirstBar then grow them back, so Init must run first. Each category toggle calls
 * ShowSecondIconBar or HideSecondBar. One shared second bar holds one category panel at a time:
 * the panel is moved under secondContent, and when another panel replaces it, it goes back under
 * this object. The finish button slides in, and clicking it saves the car, plays a particle sweep
 * and spawns a Loading prefab.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DecoraCarUIController :MonoBehaviour
{



    public Button btnMap;
    public Button btnFinish;
    public Button btnCamera;

    public RectTransform firstIconBar;
    public RectTransform firstContent;

    public RectTransform secondIconBar;
    public RectTransform secondContent;

    public RectTransform ornamentIcons;
    public RectTransform colorIcons;
    public RectTransform tyreIcons;
    public RectTransform tiledDecalIcons;
    public RectTransform decalIcons;
    public RectTransform smallDecoraIcons;

    /// <summary>
    /// Original x scales of the map and camera buttons, read in Init before they are zeroed.
    /// ShowAnim tweens back to them, so without Init both stay 0.
    /// </summary>
    float m_MapBtnSc;
    float m_CameraBtnSc;

    public ParticleSystem finishParticle;

    void Awake()
    {
        // All category panels start inactive, and ShowSecondIconBar turns on only the one that is
        // chosen.
        ornamentIcons.gameObject.SetActive(false);
        colorIcons.gameObject.SetActive(false);
        tyreIcons.gameObject.SetActive(false);
        tiledDecalIcons.gameObject.SetActive(false);
        decalIcons.gameObject.SetActive(false);
        smallDecoraIcons.gameObject.SetActive(false);
    }

    public void Init()
    {
        for (int i = 0; i < firstContent.childCount; i++)
        {
            firstContent.GetChild(i).localScale = Vector3.zero;
        }


        // Only x is kept, and DOScale(float) sets every axis, so a non-uniform scale comes back
        // uniform.
        m_MapBtnSc = btnMap.transform.localScale.x;
        btnMap.transform.localScale = Vector3.zero;

        m_CameraBtnSc = btnCamera.transform.localScale.x;
        btnCamera.transform.localScale = Vector3.zero;


        Vector2 pos = firstIconBar.anchoredPosition;
        // -320 puts the bar below its shown position of -60, the y that ShowFirstBar slides it up
        // to.
        pos.y = -320;
        firstIconBar.anchoredPosition = pos;
    }


    public void ShowAnim()
    {
        // Disabling the Button blocks clicks while it pops in, and OnComplete turns it back on.
        // The camera button starts 0.25 s later, so it pops after the map button.
        btnMap.enabled = false;
        btnMap.transform.DOScale(m_MapBtnSc,0.5f).SetEase(Ease.OutBack).OnComplete(()=>{
            btnMap.enabled = true;
        });


        btnCamera.enabled = false;
        btnCamera.transform.DOScale(m_CameraBtnSc, 0.5f).SetDelay(0.25f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btnCamera.enabled = true;
        });
    }



    public void ShowFinishButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/show");
        // The button slides to x -56 here, and OnClickFinishButton slides it back out to x 60.
        btnFinish.enabled = false;
        (btnFinish.transform as RectTransform).DOAnchorPosX(-56, 0.5f).SetEase(Ease.OutBack).OnComplete(() => {
            btnFinish.enabled = true;
            btnFinish.GetComponent<UITouchScale>().Anim();
        });
    }
    public void OnClickFinishButton()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // The button is never turned back on after this, so repeated clicks can't save twice.
        btnFinish.enabled = false;
        (btnFinish.transform as RectTransform).DOAnchorPosX(60, 0.5f).SetEase(Ease.InBack);

        DecoraCarManager.Instance.viewController.SaveCar();

        AudioManager.Instance.PlaySoundEffect("UI/magic");
        finishParticle.Play();
        // The sweep waits 0.2 s and then moves for 2 s, so the particle stops at about 2.2 s.
        finishParticle.transform.DOLocalMoveX(6.8f, 2f).SetDelay(0.2f).OnComplete(() =>
        {
            finishParticle.Stop();
        });

        // The prefab named "Loading" is loaded from Resources. Its 2.5 s delay outlasts the 2.2 s
        // particle sweep.
        Loading loading = GameObject.Instantiate<Loading>(Resources.Load<Loading>("Loading"));
        loading.delay = 2.5f;
        loading.nextScene = "ShowPage";
    }


    public void ShowFirstBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        // DOKill stops an unfinished slide, so repeated calls don't stack tweens. Icons pop in
        // staggered by 0.15 s per index, so child 3 starts at 0.45 s.
        firstIconBar.DOKill();
        firstIconBar.DOAnchorPosY(-60, 0.75f).SetEase(Ease.OutQuad).OnComplete(() => {
            for (int i = 0; i < firstContent.childCount; i++)
            {
                firstContent.GetChild(i).DOScale(Vector3.one, 0.5f).SetDelay(0.15f* i).SetEase(Ease.OutBack);
            }
        });
    }

    void ShowSecondIconBar(RectTransform bar)
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_open");
        secondIconBar.gameObject.SetActive(true);
        // Clearing has to happen before the new panel is parented, because ClearSecondbar only
        // moves child 0 out.
        ClearSecondbar();

        bar.gameObject.SetActive(true);
        bar.SetParent(secondContent);
        // The panel starts one width to the left (width 800 gives x -800) and slides to 0 after
        // 0.4 s. secondContent is resized to the same width.
        bar.anchoredPosition = new Vector2(-1 * bar.sizeDelta.x, 0);

        secondContent.sizeDelta = new Vector2(bar.sizeDelta.x, secondContent.sizeDelta.y);

        secondContent.anchoredPosition = Vector2.zero;



        // Killing here also cancels a running HideSecondBar tween before its OnComplete
        // deactivates the bar, so reopening the bar quickly keeps it visible.
        secondIconBar.DOKill();
        secondIconBar.DOAnchorPosY(385, 0.5f).SetEase(Ease.OutCubic);


        bar.DOKill();
        bar.DOAnchorPosX(0, 0.5f).SetDelay(0.4f).OnComplete(()=> {

            // Squash and stretch on y (0.9, then 1.1, then 1.0) over 0.3 s once the panel arrives.
            Sequence seq = DOTween.Sequence();
            seq.Append(bar.DOScaleY(0.9f,0.1f));
            seq.Append(bar.DOScaleY(1.1f,0.1f));
            seq.Append(bar.DOScaleY(1f,0.1f));
            seq.Play();
        });
    }

    void ClearSecondbar()
    {
        if (secondContent.childCount > 0)
        {
            RectTransform bar = secondContent.GetChild(0) as RectTransform;
            bar.SetParent(transform);
            // The old panel is moved back under this object, placed at y 2000 far out of view and
            // turned off until it is chosen again.
            bar.anchoredPosition = new Vector2(0, 2000);
            bar.gameObject.SetActive(false);
        }
    }

    public void HideSecondBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/menu_close");
        secondIconBar.DOKill();
        // The bar is lowered to y 175 and turned off only when the tween finishes.
        secondIconBar.DOAnchorPosY(175, 0.5f).OnComplete(() =>
        {
            secondIconBar.gameObject.SetActive(false);
        });
    }


    public void OnBigDecoraChange(Toggle t)
    {
        if (t.isOn)
        {
            ShowSecondIconBar(ornamentIcons);
        }
        else
        {
            HideSecondBar();
        }
    }

    public void OnSmallDecoraChange(Toggle t)
    {
        if (t.isOn)
        {
            ShowSecondIconBar(smallDecoraIcons);
        }
        else
        {
            HideSecondBar();
        }
    }

    public void OnColorChange(Toggle t)
    {
        if (t.isOn)
        {
            ShowSecondIconBar(colorIcons);
        }
        else
        {
            HideSecondBar();
        }
    }

    public void OnTyreChange(Toggle t)
    {
        if (t.isOn)
        {
            ShowSecondIconBar(tyreIcons);
        }
        else
        {
            HideSecondBar();
        }
    }

    public void OnTiledDecalChange(Toggle t)
    {
        if (t.isOn)
        {
            ShowSecondIconBar(tiledDecalIcons);
        }
        else
        {
            HideSecondBar();
        }
    }

    public void OnDecalChange(Toggle t)
    {
        if (t.isOn)
        {
            ShowSecondIconBar(decalIcons);
        }
        else
        {
            HideSecondBar();
        }
    }


    public void OnUnlockAds()
    {
        // Passing true also collects buttons in inactive panels, so hidden categories are unlocked
        // too.
        ToolIconButton[] orna = ornamentIcons.GetComponentsInChildren<ToolIconButton>(true) ;
        for (int i = 0; i < orna.Length; i++)
        {
            orna[i].Unlock();
        }

        ToolIconButton[] colors = colorIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < colors.Length; i++)
        {
            colors[i].Unlock();
        }


        ToolIconButton[] tyres = tyreIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < tyres.Length; i++)
        {
            tyres[i].Unlock();
        }

        ToolIconButton[] tiledDecals = tiledDecalIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < tiledDecals.Length; i++)
        {
            tiledDecals[i].Unlock();
        }

        ToolIconButton[] decals = decalIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < decals.Length; i++)
        {
            decals[i].Unlock();
        }

        ToolIconButton[] smallDecoras = smallDecoraIcons.GetComponentsInChildren<ToolIconButton>(true);
        for (int i = 0; i < smallDecoras.Length; i++)
        {
            smallDecoras[i].Unlock();
        }
    }
}
