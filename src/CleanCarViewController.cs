/*
 * Runs the car-wash scene in stages: Init dresses and places the selected car offscreen, and
 * ShowCar rolls it in. Each Show method slides one tool in. Its drag stays off until the slide
 * ends. The matching hover or change handler is called while the tool works on the car. It moves a
 * sprite's alpha a small step and reports progress. At the threshold the tool flies off and the UI
 * controller unlocks the next stage: scrub, wheel brush, sponge, bubble sweep, towel, wax, then
 * GameOver. The stages hand state to each other through sprite alphas, and selectCar (1-based)
 * indexes every per-car table.
 */
using UnityEngine;
using DG.Tweening;
public class CleanCarViewController : MonoBehaviour
{
    public Transform container;
    [Header("车子")]
    //车子
    public Transform car;
    public SpriteRenderer carBody;
    public SpriteRenderer carDust;
    public SpriteRenderer carWin;
    public SpriteRenderer carWater;
    public SpriteRenderer carHighlight;
    public SpriteRenderer carWheelL;
    public SpriteRenderer carWheelR;
    public SpriteRenderer carWheelDustL;
    public SpriteRenderer carWheelDustR;

    [Header("工具")]
    //工具
    public Transform huaShaTool;
    public Transform burshTool;
    public Transform sprongTool;
    public Transform removeBubbleTool;
    public Transform towelTool;
    public Transform waxTool;


    //粒子特效
    public Transform brushParticle;
    public Transform arrowSpritePrefab;
    public ParticleSystem finishParticle;



    /// <summary>
    /// Per-car tables indexed by selectCar - 1, so selectCar must lie in 1..9; this one is the x
    /// where ShowCar parks the car.
    /// </summary>
    float[] m_CarX = new float[] {-0.1f, 0, 0, 0, -0.1f, 0, -0.15f, -0.18f, 0};
    /// <summary>
    /// Resting y per car; Init adds 1.5 to it, so car 1 starts at y = -0.15 + 1.5 = 1.35.
    /// </summary>
    float[] m_CarY = new float[] {-0.15f, -0.6f, -0.6f, -0.47f, -0.6f, -0.5f, -0.1f, -0.6f, -0.6f};
    /// <summary>
    /// Bubble count per car, handed to the sponge tool as its maxCount.
    /// </summary>
    int[] m_Bubbles = new int[] {40, 40, 49, 40, 40, 50, 70, 46, 49}; 
    /// <summary>
    /// Must run before ShowCar and the tools, because it adds the body collider that every tool
    /// later fetches with GetComponent&lt;Collider2D&gt;.
    /// </summary>
    public void Init()
    {
        //regular transform init
        var pos = car.localPosition;
        // Starts far left so ShowCar can drive it in from offscreen.
        pos.x = -7f;
        pos.y = m_CarY[GameManager.Instance.selectCar - 1] + 1.5f;
        car.localPosition = pos;

        //reset resource
        //clear
        var path = "car/wheel_dust.png";
        carWheelDustL.sprite = BasePageManager.cacheSprite[path];
        carWheelDustR.sprite = BasePageManager.cacheSprite[path];
        //wheel
        path = "car/wheel_1.png";
        carWheelL.sprite = BasePageManager.cacheSprite[path];
        carWheelR.sprite = BasePageManager.cacheSprite[path];

        //body
        path = "car/car" + GameManager.Instance.selectCar + "_body.png"; 
        carBody.sprite = BasePageManager.cacheSprite[path];
        //dust
        path = "car/car" + GameManager.Instance.selectCar + "_dust.png";
        carDust.sprite = BasePageManager.cacheSprite[path];
        //highlight
        path = "car/car" + GameManager.Instance.selectCar + "_highlight.png";
        carHighlight.sprite = BasePageManager.cacheSprite[path];
        //water
        path = "car/car" + GameManager.Instance.selectCar + "_water.png";
        carWater.sprite = BasePageManager.cacheSprite[path];
        //win
        path = "car/car" + GameManager.Instance.selectCar + "_win.png";
        carWin.sprite = BasePageManager.cacheSprite[path];

        //params init
        var carParams = GameManager.Instance.carParams[GameManager.Instance.selectCar - 1];
        //car scale
        car.localScale = new Vector3(carParams.carSc, carParams.carSc, 1);
        //wheel l & r position
        pos = carWheelL.transform.localPosition;
        pos.x = carParams.wheel_l.x;
        pos.y = carParams.wheel_l.y;
        carWheelL.transform.localPosition = pos;
        
        pos = carWheelR.transform.localPosition;
        pos.x = carParams.wheel_r.x;
        pos.y = carParams.wheel_r.y;
        carWheelR.transform.localPosition = pos;
        //wheel scale
        carWheelL.transform.localScale = new Vector3(carParams.wheel_sc, carParams.wheel_sc, 1);
        carWheelR.transform.localScale = new Vector3(carParams.wheel_sc, carParams.wheel_sc, 1);
        
        carBody.color = carParams.color;

        // Added after the body sprite is set so Unity can shape the polygon from that sprite; as a
        // trigger it reports tool overlap without pushing anything.
        var col = carBody.gameObject.AddComponent<PolygonCollider2D>();
        col.isTrigger = true;
    }

    public void ShowCar()
    {
        var localx = m_CarX[GameManager.Instance.selectCar - 1];
        // Car and both wheels use the same 4 s OutQuad timing, so the wheels' two full turns
        // (-720°) track the travel. FastBeyond360 keeps it from collapsing to a zero turn.
        car.DOLocalMoveX(localx, 4).SetEase(Ease.OutQuad);
        carWheelL.transform.DOLocalRotate(new Vector3(0, 0, -720), 4, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
        carWheelR.transform.DOLocalRotate(new Vector3(0, 0, -720), 4, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
    }

    public void ShowHuashaTool()
    {
        //only run once
        if (!huaShaTool.gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            AudioManager.Instance.PlaySoundEffect("InGame/washing_shop/3 - Clean up the dirt");
            huaShaTool.gameObject.SetActive(true);
            var comp = huaShaTool.GetComponent<SpriteCollisionTriggerTool>();
            // Limits the tool's trigger checks to the car body.
            comp.cols = new Collider2D[] {carBody.GetComponent<Collider2D>()};
            // Drag stays off during the slide-in so the player can't grab the tool mid-tween; the
            // OnComplete turns it back on.
            huaShaTool.GetComponent<SpriteDrag>().enabled = false;
            huaShaTool.DOLocalMoveX(1.7f, 0.65f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                huaShaTool.GetComponent<SpriteDrag>().enabled = true;
            });
           
            CleanCarPageManager.Instance.uiController.ShowProgressBarUI();
        }
    }

    /// <summary>
    /// Each call moves dust alpha down 0.0025 and sets water alpha to 1 minus dust, so the two
    /// crossfade. Progress is water / 0.85, which reaches 1 when dust hits 0.15. From dust 1 that
    /// takes about 340 calls.
    /// </summary>
    public void OnHuaShaHover(SpriteCollisionTriggerTool tool)
    {
        var dustColor = carDust.color;
        if (dustColor.a > 0.15f)
        {
            dustColor.a -= 0.0025f;
            carDust.color = dustColor;
            var waterColor = carWater.color;
            waterColor.a = 1 - dustColor.a;
            carWater.color = waterColor;
            CleanCarPageManager.Instance.uiController.SetProgress(waterColor.a / 0.85f);
        }
        else
        {
            CleanCarPageManager.Instance.uiController.SetProgress(1f);
            tool.enabled = false;
            tool.GetComponent<SpriteDrag>().enabled = false;
            tool.GetComponent<Collider2D>().enabled = false;
            tool.transform.DOLocalMoveX(6f, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
            {
                tool.gameObject.SetActive(false);
            });
            CleanCarPageManager.Instance.uiController.EnableBrash();
        }
    }

    /// <summary>
    /// Places one arrow under each wheel, named L and R so OnBurshHover can find and remove them.
    /// It also zooms the container to 1.6 and pans it. The brush's 0.7 s delay lets that camera
    /// move start first.
    /// </summary>
    public void ShowBurshTool()
    {
        //only run once
        if (!burshTool.gameObject.activeSelf)
        {
            //左右显示点点提示
            var comp = Instantiate(arrowSpritePrefab);
            comp.parent = car.Find("WheelTips");
            comp.localRotation = Quaternion.Euler(0, 0, 180);
            comp.position = carWheelL.transform.position - Vector3.up * 0.4f;
            comp.localScale = Vector3.one;
            comp.name = "L";

            comp = Instantiate(arrowSpritePrefab);
            comp.parent = car.Find("WheelTips");
            comp.localRotation = Quaternion.Euler(0, 0, 180);
            comp.position = carWheelR.transform.position - Vector3.up * 0.4f;
            comp.localScale = Vector3.one;
            comp.name = "R";
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            container.DOLocalMove(new Vector3(2.1f, -0.4f, 1), 1).SetEase(Ease.OutCubic);
            container.DOScale(1.6f, 1).SetEase(Ease.OutCubic);

            burshTool.gameObject.SetActive(true);
            burshTool.GetComponent<SpriteDrag>().enabled = false;
            burshTool.transform.DOLocalMoveX(2.18f, 0.65f).SetEase(Ease.OutBack).SetDelay(0.7f).OnComplete(() =>
            {
                burshTool.GetComponent<SpriteDrag>().enabled = true;
            });
           
            // Clears the 1 left over from the scrub stage.
            CleanCarPageManager.Instance.uiController.SetProgress(0);
        }
    }

    public void OnBurshHover(SpriteCollisionTriggerTool tool)
    {
        // Floor for wheel dust alpha; the brush stage ends when both wheels reach it.
        var base_a = 0.2f;
        //left
        if (tool.hoverCollider2D.gameObject == carWheelDustL.gameObject)
        {
            var dustColor = carWheelDustL.color;
            if (dustColor.a > base_a)
            {
                dustColor.a -= 0.004f;
                carWheelDustL.color = dustColor;
                // Maps both wheels onto 0..1: (2 - aL - aR) / 1.6. For example aL 0.6, aR 1 gives
                // 0.4 / 1.6 = 0.25. The return skips the completion check while dust remains.
                CleanCarPageManager.Instance.uiController.SetProgress((2 - carWheelDustL.color.a - carWheelDustR.color.a) / (2-base_a * 2));
                return;
            }
            else
            {
                // The marker exists only until this branch destroys it. So the burst, marker
                // removal and pan to the other wheel run once per wheel.
                if(car.Find("WheelTips").Find("L"))
                {
                    var eff = Instantiate(brushParticle);
                    eff.parent = tool.hoverCollider2D.transform.parent;
                    eff.localPosition = tool.hoverCollider2D.transform.localPosition;
                    eff.localScale = Vector3.one;
                    eff.GetComponent<ParticleSystem>().Play();
                    Destroy(eff.gameObject, 1f);
                    Destroy(car.Find("WheelTips").Find("L").gameObject);
                    container.DOLocalMove(new Vector3(-2.1f, -0.4f, 1), 1).SetEase(Ease.OutCubic).SetDelay(0.5f);
           
                }
            }
        }
        //right
        else if (tool.hoverCollider2D.gameObject == carWheelDustR.gameObject)
        {

            var dustColor = carWheelDustR.color;
            if (dustColor.a > base_a)
            {
                dustColor.a -= 0.004f;
                carWheelDustR.color = dustColor;
                CleanCarPageManager.Instance.uiController.SetProgress((2 - carWheelDustL.color.a - carWheelDustR.color.a) / (2-base_a * 2));
                return;
            }
            else
            {
                if(car.Find("WheelTips").Find("R"))
                {
                    var eff = Instantiate(brushParticle);
                    eff.parent = tool.hoverCollider2D.transform.parent;
                    eff.localPosition = tool.hoverCollider2D.transform.localPosition;
                    eff.localScale = Vector3.one;
                    eff.GetComponent<ParticleSystem>().Play();
                    Destroy(eff.gameObject, 1f);
                    Destroy(car.Find("WheelTips").Find("R").gameObject);
                    // Restores the container's framing after the second wheel is done.
                    container.DOLocalMove(Vector3.zero, 1).SetEase(Ease.OutCubic);
                    container.DOScale(Vector3.one, 1).SetEase(Ease.OutCubic);
                }
            }
        }

        // Reached once a hovered wheel is at the floor, or the collider is neither wheel; finishes
        // only when both wheels are clean.
        if (carWheelDustL.color.a <= base_a)
        {
            if (carWheelDustR.color.a <= base_a)
            {
                CleanCarPageManager.Instance.uiController.SetProgress(1f);
                tool.enabled = false;
                tool.GetComponent<SpriteDrag>().enabled = false;
                tool.GetComponent<Collider2D>().enabled = false;
                tool.transform.DOLocalMoveX(6f, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    tool.gameObject.SetActive(false);
                });
                CleanCarPageManager.Instance.uiController.EnableSpong();
            }
        }
    }

    public void ShowSprongTool()
    {
        if (!sprongTool.gameObject.activeSelf)
        {
            // The icon is lifted 3 units and hidden, then shown and dropped back 3 units after the
            // slide, so it ends where it started.
            var icon = sprongTool.GetChild(0);
            icon.localPosition += Vector3.up * 3;
            icon.gameObject.SetActive(false);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            sprongTool.gameObject.SetActive(true);
            var comp = sprongTool.GetComponent<SpriteAddBubbleTool>();
            // cols[0] is written in place, so the tool's cols array must already hold at least one
            // slot; the other tools get a new array instead.
            comp.maxCount = m_Bubbles[GameManager.Instance.selectCar - 1];
            comp.cols[0] = carBody.GetComponent<Collider2D>();
            sprongTool.GetComponent<SpriteDrag>().enabled = false;
            sprongTool.DOLocalMoveX(2.44f, 0.65f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                icon.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Tools/put_water", 1f, 0.25f);
                icon.DOLocalMoveY(icon.localPosition.y - 3, 0.3f).SetEase(Ease.InCirc).OnComplete(()=>
                {
                    sprongTool.GetComponent<SpriteDrag>().enabled = true;
                });
                CleanCarPageManager.Instance.uiController.SetProgress(0f);
            });
        }
    }

    public void OnSprongToolChange(SpriteAddBubbleTool tool)
    {
        // The sponge tool computes its own progress; this only forwards it.
        CleanCarPageManager.Instance.uiController.SetProgress(tool.progress);
    }

    public void OnSprongToolComplete(SpriteAddBubbleTool tool)
    {
        CleanCarPageManager.Instance.uiController.SetProgress(1f);

        // The sponge stage clears every dust layer at once, body and wheels.
        carDust.DOFade(0f, 0.15f);
        carWheelDustL.DOFade(0f, 0.1f);
        carWheelDustR.DOFade(0f, 0.1f);
        tool.enabled = false;
        tool.GetComponent<SpriteDrag>().enabled = false;
        tool.GetComponent<Collider2D>().enabled = false;
        // The drag target shrinks first; the tool's exit waits 0.2 s for it.
        tool.GetComponent<SpriteDrag>().dragTarget.DOScale(0f, 0.2f);
        tool.transform.DOLocalMoveX(5f, 0.75f).SetDelay(0.2f).SetEase(Ease.InBack).OnComplete(() =>
        {
            tool.gameObject.SetActive(false);
        });
        CleanCarPageManager.Instance.uiController.ShowGroup2Buttons();
    }

    public void ShowRemoveBubbleTool()
    {
        // Unlike the other tools, this one is not dragged: it sweeps left on its own to x = -5.4
        // over 4 s at linear speed.
        if (!removeBubbleTool.gameObject.activeSelf)
        {
            CleanCarPageManager.Instance.uiController.HideProgressBarUI(0f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            removeBubbleTool.gameObject.SetActive(true);
            var tool = sprongTool.GetComponent<SpriteAddBubbleTool>();
            // Water settles at 0.2 alpha, which is the start value the towel progress formula
            // expects.
            carWater.DOFade(0.2f, 2).SetEase(Ease.Linear);
            AudioManager.Instance.PlayMusic("Tools/big_brush", 1, true, true);
            removeBubbleTool.DOLocalMoveX(-5.4f, 4f).SetEase(Ease.Linear).OnComplete(() =>
            {
                removeBubbleTool.gameObject.SetActive(false);
                // The list is emptied only after the sweep, because entries are destroyed one by
                // one during it.
                tool.bubbles.Clear();
                AudioManager.Instance.StopMusicByPath("Tools/big_brush");
                AudioManager.Instance.PlaySoundEffect("InGame/washing_shop/4 - Fantastic");
                CleanCarPageManager.Instance.uiController.EnableTowel();
            }).OnUpdate(() =>
            {
                // Each frame, any bubble whose x is greater than the tool's has been passed and is
                // destroyed. The null check skips entries destroyed in earlier frames.
                for (int i = 0; i < tool.bubbles.Count; i++)
                {
                    var t = tool.bubbles[i];
                    if(t != null)
                    {
                        if(t.position.x > removeBubbleTool.position.x)
                        {
                            Destroy(t.gameObject);
                        }
                    }
                }
            });
           
        }
    }

    public void ShowTowelTool()
    {
        if (!towelTool.gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            towelTool.gameObject.SetActive(true);
            var comp = towelTool.GetComponent<SpriteCollisionTriggerTool>();
            comp.cols = new Collider2D[] { carBody.GetComponent<Collider2D>() };
            towelTool.GetComponent<SpriteDrag>().enabled = false;
            towelTool.DOLocalMoveX(2f, 0.65f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                towelTool.GetComponent<SpriteDrag>().enabled = true;
            });
           
            CleanCarPageManager.Instance.uiController.ShowProgressBarUI();
        }
    }

    /// <summary>
    /// Each call dries 0.0007 alpha. Progress is 1 - a / 0.2, so from the 0.2 left by the sweep it
    /// takes about 286 calls to reach full.
    /// </summary>
    public void OnTowelHover(SpriteCollisionTriggerTool tool)
    {
        var waterCol = carWater.color;
        if (waterCol.a > 0)
        {
            waterCol.a -= 0.0007f;
            carWater.color = waterCol;
            CleanCarPageManager.Instance.uiController.SetProgress(1f - waterCol.a / 0.2f);
        }
        else
        {
            CleanCarPageManager.Instance.uiController.SetProgress(1f);
            tool.enabled = false;
            tool.GetComponent<SpriteDrag>().enabled = false;
            tool.GetComponent<Collider2D>().enabled = false;
            tool.transform.DOLocalMoveX(6f, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
            {
                tool.gameObject.SetActive(false);
            });
            CleanCarPageManager.Instance.uiController.EnableWax();
        }
    }

    public void ShowWaxTool()
    {
        if (!waxTool.gameObject.activeSelf)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            AudioManager.Instance.PlaySoundEffect("InGame/washing_shop/2 - Waxing time");
            waxTool.gameObject.SetActive(true);
            var comp = waxTool.GetComponent<SpriteCollisionTriggerTool>();
            comp.cols = new Collider2D[] { carBody.GetComponent<Collider2D>() };
            waxTool.GetComponent<SpriteDrag>().enabled = false;
            waxTool.DOLocalMoveX(2f, 0.65f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                waxTool.GetComponent<SpriteDrag>().enabled = true;
            });
            
            CleanCarPageManager.Instance.uiController.SetProgress(0f);
        }
    }

    /// <summary>
    /// Each call adds 0.0042 to highlight alpha and reports that alpha as progress; from 0 it takes
    /// about 239 calls to reach 1.
    /// </summary>
    public void OnWaxHover(SpriteCollisionTriggerTool tool)
    {
        var highCol = carHighlight.color;
        if (highCol.a < 1f)
        {
            highCol.a += 0.0042f;
            carHighlight.color = highCol;
            CleanCarPageManager.Instance.uiController.SetProgress(highCol.a);
        }
        else
        {
            CleanCarPageManager.Instance.uiController.SetProgress(1f);
            tool.enabled = false;
            tool.GetComponent<SpriteDrag>().enabled = false;
            tool.GetComponent<Collider2D>().enabled = false;
            tool.transform.DOLocalMoveX(6f, 0.75f).SetEase(Ease.InBack).OnComplete(() =>
            {
                tool.gameObject.SetActive(false);
            });
            //清洗成功
            
            CleanCarPageManager.Instance.GameOver();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
            finishParticle.Play();
            finishParticle.transform.DOLocalMoveX(6.8f, 2).SetDelay(0.2f).OnComplete(() =>
            {
                finishParticle.Stop();
            });
        }
    }
}
