/*
 * Runs a step-by-step car repair scene, with each stage reacting to tools the player drags onto
 * parts of the car. Init builds the selected car from a prefab and fills its parts with cached
 * sprites. The stages then run in a fixed chain: wrench out the screws, bin the broken engine, fit
 * the new one, wrench the screws back, pump the tyre, wipe off the dust, swap both headlights and
 * brush away the rust. Each stage either calls the next one directly or calls
 * RepairPageManager.Instance.uiController, from which the next public Show/Start method appears to
 * be reached. The stages talk through a few counters and the m_enginePos slot, so those methods
 * must be called in this order and not repeated.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RepairViewController : MonoBehaviour
{
    Transform m_Car;
    SpriteRenderer m_Back;
    SpriteRenderer m_Tyre;
    SpriteRenderer m_Body;
    SpriteRenderer m_Dust;
    SpriteRenderer m_Coverh;
    SpriteRenderer m_Cover;
    SpriteRenderer m_LightL;
    SpriteRenderer m_LightR;
    SpriteRenderer m_EngineShift;
    SpriteRenderer m_Engine;
    SpriteRenderer m_Screw1;
    SpriteRenderer m_Screw2;
    SpriteMask m_CarMask;

    public Transform wrechTool;
    public Transform engineTool;
    public Transform dustbine;
    public Transform pumpTool;
    public Transform towelTool;
    public Transform brushTool;
    public Transform brushParticle;
    public Transform arrowSpritePrefab;
    public ParticleSystem finishParticle;

    /// <summary>
    /// Local y of the screws after Init lowers them by 0.1; the last two wrench steps drive the
    /// screws back to this height.
    /// </summary>
    float m_screwY;
    /// <summary>
    /// Counts wrench hovers. Steps 1 and 2 loosen the two screws, and 3 and 4 tighten them again
    /// after the new engine is in.
    /// </summary>
    private int m_wrechToolStep;
    /// <summary>
    /// Starts as the invisible copy of the broken engine, which marks where the new engine goes.
    /// After the new engine settles there, it points to the installed engine tool.
    /// </summary>
    private Transform m_enginePos;

    GameObject m_CloneLightL;
    GameObject m_CloneLightR;
    /// <summary>
    /// Counts the old headlights that have finished their bin animation; at 2,
    /// CheckDeleteLightCount moves on to fitting new lights.
    /// </summary>
    private int m_DeleteLight;
    /// <summary>
    /// Counts new headlights fitted in OnLightHover; at 2 the light tool is removed.
    /// </summary>
    private int m_AddLightCount;
    /// <summary>
    /// Starts at 1 because the tyre begins on tai1.png. Each pump press raises it and loads tai2,
    /// tai3 and then tai4; at 4 the pump leaves.
    /// </summary>
    private int m_pumpCount = 1;

    private Transform m_rust1, m_rust2, m_rust3;
    private SpriteRenderer m_rust1Render, m_rust2Render, m_rust3Render;

    /// <summary>
    /// Must run before any other method here, since every stage uses the part renderers and the
    /// mask it looks up. The prefab comes from Resources as "Repair/Car" plus selectCar, and the
    /// child names it finds ("mask", "engine_shift/P1Mask/P1" and so on) have to exist in that
    /// prefab.
    /// </summary>
    public void Init()
    {
        var carPrefab = Resources.Load<Transform>("Repair/Car" + GameManager.Instance.selectCar);
        m_Car = Instantiate(carPrefab);
        // Parenting resets nothing, so the prefab's own local position and scale are copied back
        // after the car is placed under this object.
        m_Car.parent = transform;
        m_Car.localPosition = carPrefab.localPosition;
        m_Car.localScale = carPrefab.localScale;

        m_CarMask = m_Car.Find("mask").GetComponent<SpriteMask>();
        m_Back = m_Car.Find("back").GetComponent<SpriteRenderer>();
        m_Tyre = m_Car.Find("tyre").GetComponent<SpriteRenderer>();
        m_Body = m_Car.Find("body").GetComponent<SpriteRenderer>();
        m_Dust = m_Car.Find("dust").GetComponent<SpriteRenderer>();
        m_Coverh = m_Car.Find("coverh").GetComponent<SpriteRenderer>();
        m_Cover = m_Car.Find("cover").GetComponent<SpriteRenderer>();
        m_LightL = m_Car.Find("light_l").GetComponent<SpriteRenderer>();
        m_LightR = m_Car.Find("light_r").GetComponent<SpriteRenderer>();
        m_EngineShift = m_Car.Find("engine_shift").GetComponent<SpriteRenderer>();
        m_Engine = m_Car.Find("engine").GetComponent<SpriteRenderer>();
        m_Screw1 = m_Car.Find("engine_shift/P1Mask/P1").GetComponent<SpriteRenderer>();
        m_Screw2 = m_Car.Find("engine_shift/P2Mask/P2").GetComponent<SpriteRenderer>();

        m_Screw1.sprite = BasePageManager.cacheSprite["repair/screw.png"];
        m_Screw2.sprite = BasePageManager.cacheSprite["repair/screw.png"];
        m_Back.sprite = BasePageManager.cacheSprite["repair/back.png"];
        m_Tyre.sprite = BasePageManager.cacheSprite["repair/tai1.png"];
        m_Engine.sprite = BasePageManager.cacheSprite["repair/engine_brok.png"];
        m_EngineShift.sprite = BasePageManager.cacheSprite["repair/engine_shift" + GameManager.Instance.selectCar + ".png"];
        var maskTexture = BasePageManager.cacheTexture2D["repair/repair" + GameManager.Instance.selectCar + "_mask.png"];
        // The mask size turns pixels into world units at 100 pixels per unit, so a 512×256 mask
        // texture gives a 5.12×2.56 rect.
        m_CarMask.maskMaterials[0].SetTexture("_MaskTex", maskTexture);
        m_CarMask.maskSize = new Rect( 0, 0, maskTexture.width*0.01f, maskTexture.height*0.01f);
        m_Body.sprite = BasePageManager.cacheSprite["repair/repair" + GameManager.Instance.selectCar + "_body.png"];
        m_Dust.sprite = BasePageManager.cacheSprite["repair/repair" + GameManager.Instance.selectCar + "_dust.png"];
        m_Coverh.sprite = BasePageManager.cacheSprite["repair/repair" + GameManager.Instance.selectCar + "_coverh.png"];
        m_Cover.sprite = BasePageManager.cacheSprite["repair/repair" + GameManager.Instance.selectCar + "_cover.png"];
        m_LightL.sprite = BasePageManager.cacheSprite["repair/repair" + GameManager.Instance.selectCar + "_lightbrok_l.png"];
        m_LightR.sprite = BasePageManager.cacheSprite["repair/repair" + GameManager.Instance.selectCar + "_lightbrok_r.png"];

        // A trigger PolygonCollider2D is added to the body and left disabled. ShowTowel later
        // makes the towel aim at this body collider.
        var polyCollider = m_Body.gameObject.AddComponent<PolygonCollider2D>();
        polyCollider.isTrigger = true;
        polyCollider.enabled = false;

        // Both screws start 0.1 lower than in the prefab. The screw-2 height read just below
        // becomes the target for tightening them again.
        var pos = m_Screw1.transform.localPosition;
        pos.y -= 0.1f;
        m_Screw1.transform.localPosition = pos;

        pos = m_Screw2.transform.localPosition;
        pos.y -= 0.1f;
        m_Screw2.transform.localPosition = pos;

        m_screwY = m_Screw2.transform.localPosition.y;

        // Sets the two screw colliders, found on the screws' parent objects, as the wrench's first
        // targets; OnWrechToolHover tells them apart by comparing with those parents.
        var wrechToolController = wrechTool.GetComponent<SpriteCollisionTriggerTool>();
        wrechToolController.cols = new Collider2D[] { m_Screw1.GetComponentInParent<Collider2D>(), m_Screw2.GetComponentInParent<Collider2D>() };
    }

    /// <summary>
    /// Called for both wrench passes, first to remove the screws and later from ShowWrechTool2 to
    /// fix them again. The voice line plays only while m_wrechToolStep is still 0, so it plays on
    /// the first pass alone.
    /// </summary>
    public void ShowWrechTool()
    {
        if (m_wrechToolStep == 0)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
            AudioManager.Instance.PlaySoundEffect("InGame/repair_shop/8 - Oh, you need a new engine", 1f);
        }

        wrechTool.gameObject.SetActive(true);
        // Dragging stays off while the wrench slides in to x 1.08, and the OnComplete turns it
        // back on, so the player can't grab it mid-tween.
        wrechTool.GetComponent<SpriteDrag>().enabled = false;

        var pos = wrechTool.localPosition;
        pos.y = -1.16f;
        wrechTool.localPosition = pos;

        wrechTool.DOLocalMoveX(1.08f, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            wrechTool.GetComponent<SpriteDrag>().enabled = true;
        });

        // Two arrows go under WrechTip, rotated 180° and placed 0.15 below each screw. The names
        // "1" and "2" are what OnWrechToolHover uses to find and destroy the arrow for the screw
        // just reached.
        var tipFather = transform.Find("WrechTip");
        var arrow = GameObject.Instantiate(arrowSpritePrefab);
        arrow.parent = tipFather;
        arrow.localScale = Vector3.one * 0.75f;
        arrow.localRotation = Quaternion.Euler(0, 0, 180);
        arrow.name = "1";
        arrow.position = m_Screw1.transform.position - Vector3.up * 0.15f;

        arrow = GameObject.Instantiate(arrowSpritePrefab);
        arrow.parent = tipFather;
        arrow.localRotation = Quaternion.Euler(0, 0, 180);
        arrow.localScale = Vector3.one * 0.75f;
        arrow.name = "2";
        arrow.position = m_Screw2.transform.position - Vector3.up * 0.15f;
    }

    //一个螺丝拆除过程
    public void OnWrechToolHover(SpriteCollisionTriggerTool tool)
    {
        // The step count goes up before any animation runs, so every branch and callback below
        // reads the new value. A hover on the first screw of the first pass gives step 1.
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1f);

        m_wrechToolStep++;
        var col = tool.hoverCollider2D;
        // Any tween still running on the wrench is stopped so the snap onto the screw is not
        // fought by a leftover drag or return tween.
        tool.transform.DOKill();

        if (tool.hoverCollider2D.gameObject == m_Screw1.transform.parent.gameObject)
        {
            Destroy(transform.Find("WrechTip").Find("1").gameObject);
        }
        else if (tool.hoverCollider2D.gameObject == m_Screw2.transform.parent.gameObject)
        {
            Destroy(transform.Find("WrechTip").Find("2").gameObject);
        }

        // The wrench sits 0.25 above the screw while loosening (steps 1–2) and 0.4 above it while
        // tightening (steps 3–4).
        var upY = m_wrechToolStep < 3 ? 0.25f : 0.4f;
        tool.transform.DOMove(col.transform.position + new Vector3(0.2f, upY, 0), 0.2f).OnComplete(() =>
        {
            // While loosening, the screw child rises to local y 0.3 and the wrench follows up 0.15
            // over 3 s. While tightening, the screw goes back to m_screwY and the wrench drops
            // 0.15.
            if (m_wrechToolStep < 3)
            {
                col.transform.GetChild(0).DOLocalMoveY(0.3f, 3);
                tool.transform.DOLocalMoveY(tool.transform.localPosition.y + 0.15f, 3);
            }
            else
            {
                col.transform.GetChild(0).DOLocalMoveY(m_screwY, 3);
                tool.transform.DOLocalMoveY(tool.transform.localPosition.y - 0.15f, 3);
            }

            var s = DOTween.Sequence();
            // Only loosening adds a first turn to −30°. After that, both passes use the same
            // back-and-forth turns, 2.25 s in all counting that extra turn, or 2 s without it,
            // ending at −20°.
            if (m_wrechToolStep < 3)
                s.Append(tool.transform.DOLocalRotate(new Vector3(0, 0, -30), 0.2f));

            AudioManager.Instance.PlaySoundEffect("Tools/LiftingJack", 1f);
            AudioManager.Instance.PlaySoundEffect("Tools/LiftingJack", 1f, 1f);

            s.Append(tool.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f));
            s.Append(tool.transform.DOLocalRotate(new Vector3(0, 0, -30), 0.5f));
            s.Append(tool.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.5f));
            s.Append(tool.transform.DOLocalRotate(new Vector3(0, 0, -30), 0.5f));
            s.Append(tool.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.25f));
            s.Play().OnComplete(() =>
            {
                tool.enabled = true;
                // The screw's collider is destroyed so the same screw can't trigger again. That is
                // also why ShowWrechTool2 has to add fresh colliders for the second pass.
                Destroy(col);

                // Steps 1 and 3 give the wrench back to the player for the other screw. Step 2
                // sends it off screen to x 5.1 and starts the engine swap. The last step removes
                // the engine slot object, the engine shift and both covers, then unlocks the pump.
                if (m_wrechToolStep == 1)
                {
                    tool.drager.enabled = true;
                    tool.Reset();
                }
                else if (m_wrechToolStep == 2)
                {
                    tool.transform.DOLocalMove(new Vector3(5.1f, -1.16f, -5), 0.75f).SetEase(Ease.InBack)
                       .OnComplete(() =>
                       {
                           tool.gameObject.SetActive(false);
                           TipBrokenEngine();
                       });
                }
                else if (m_wrechToolStep == 3)
                {
                    tool.drager.enabled = true;
                    tool.Reset();
                }
                else
                {
                    GamePageManager.gamePageInstance.PlayRandomSoundImmediately();
                    tool.transform.DOLocalMove(new Vector3(5.1f, -1.16f, -5), 0.75f).SetEase(Ease.InBack)
                   .OnComplete(() =>
                   {
                       Destroy(m_enginePos.gameObject);
                       Destroy(m_EngineShift.gameObject);
                       Destroy(m_Cover.gameObject);
                       Destroy(m_Coverh.gameObject);

                       AudioManager.Instance.PlaySoundEffect("InGame/repair_shop/CloseBonnet", 1f);

                       RepairPageManager.Instance.uiController.EnablePump();
                   });
                }
            });
        });

        // These run right away, before the 0.2 s snap tween ends, so the player can't drag or
        // re-trigger the wrench during the whole turning sequence. Steps 1 and 3 turn it back on
        // in the final callback.
        tool.drager.enabled = false;
        tool.enabled = false;
    }

    /// <summary>
    /// Builds the slot for the new engine by copying the broken engine's transform. The copy loses
    /// its renderer, drag and trigger tool, so only the BoxCollider2D is left, on DropLayer and
    /// disabled. The broken engine itself is then made to aim at the dustbin, and its hover
    /// listener starts the bin animation.
    /// </summary>
    void TipBrokenEngine()
    {
        var cloneEngine = GameObject.Instantiate(m_Engine.gameObject);
        cloneEngine.transform.parent = m_Engine.transform.parent;
        cloneEngine.transform.localPosition = m_Engine.transform.localPosition;
        cloneEngine.transform.localRotation = m_Engine.transform.localRotation;
        cloneEngine.transform.localScale = m_Engine.transform.localScale;
        cloneEngine.layer = LayerMask.NameToLayer("DropLayer");
        Destroy(cloneEngine.GetComponent<SpriteRenderer>());
        Destroy(cloneEngine.GetComponent<SpriteDrag>());
        Destroy(cloneEngine.GetComponent<SpriteCollisionTriggerTool>());

        var cloneEngineCollider = cloneEngine.GetComponent<BoxCollider2D>();
        cloneEngineCollider.enabled = false;
        m_enginePos = cloneEngine.transform;

        engineTool.GetComponent<SpriteRenderer>().sprite = BasePageManager.cacheSprite["repair/engine.png"];
        // The engine tool is aimed at the slot's collider here, and ShowNewEngine sets the same
        // target again from m_enginePos.
        engineTool.GetComponent<SpriteCollisionTriggerTool>().cols = new Collider2D[] { cloneEngineCollider };

        // The broken engine can't be dragged until the dustbin has slid in to x 2.5; the tween's
        // OnComplete enables it.
        m_Engine.GetComponent<SpriteDrag>().enabled = false;

        var damagedEngineController = m_Engine.GetComponent<SpriteCollisionTriggerTool>();
        damagedEngineController.cols = new Collider2D[] { dustbine.GetComponent<Collider2D>() };
        dustbine.gameObject.SetActive(true);
        dustbine.DOLocalMoveX(2.5f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            m_Engine.GetComponent<SpriteDrag>().enabled = true;
            var tipFather = transform.Find("RemoveWrechTip");
            tipFather.position = m_Engine.transform.position;
            // The tip is placed on the engine and moves to 0.15 above the dustbin over 1 s,
            // looping without end. Handing it to the trigger tool as tips leaves its later
            // handling to that tool.
            tipFather.DOMove(dustbine.position + Vector3.up * 0.15f, 1f).SetLoops(-1).SetEase(Ease.Linear);
            damagedEngineController.tips = tipFather;
            tipFather.gameObject.SetActive(true);
        });

        damagedEngineController.onHover.AddListener(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1f);

            //1.删除该刚体组件
            Destroy(m_Engine.GetComponent<SpriteDrag>());

            DestroyBrokenEngine();
        });
    }

    /// <summary>
    /// Sends the broken engine into the bin: it goes to the bin's centre at z −1 (in front) in 0.2
    /// s, then 0.6 lower in 0.7 s. Meanwhile it spins once and shrinks to zero over 1 s, with a
    /// 0.25 s fade starting at 0.7 s. Once the shrink is done, the engine is destroyed, the dustbin
    /// slides out to x 5.32, and ShowNewEngine runs when it is gone.
    /// </summary>
    void DestroyBrokenEngine()
    {
        var dustbineCollider = dustbine.GetComponent<Collider2D>();
        //2.移动到垃圾桶，颜色变灰变小
        var s = DOTween.Sequence();
        s.Append(m_Engine.transform.DOMove(dustbineCollider.bounds.center + new Vector3(0, 0, -1), 0.2f));
        s.Append(m_Engine.transform.DOMove(dustbineCollider.bounds.center + new Vector3(0, -0.6f, 0), 0.7f).SetEase(Ease.InSine));
        s.Play();
        m_Engine.transform.DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360);
        m_Engine.GetComponent<SpriteRenderer>().DOFade(0, 0.25f).SetDelay(0.7f);
        m_Engine.transform.DOScale(0, 1f).OnComplete(() =>
        {
            Destroy(m_Engine.gameObject);
            dustbine.DOLocalMoveX(5.32f, 0.5f).SetEase(Ease.InBack).OnComplete(ShowNewEngine);
        });
    }

    void ShowNewEngine()
    {
        //1.new engine 出现
        engineTool.gameObject.SetActive(true);
        // Dragging stays off while the new engine slides in to x 2.18, the same as with the other
        // tools.
        engineTool.GetComponent<SpriteDrag>().enabled = false;

        SpriteCollisionTriggerTool tool = engineTool.GetComponent<SpriteCollisionTriggerTool>();
        tool.cols = new Collider2D[] { m_enginePos.GetComponent<Collider2D>() };

        //2.new engine右移
        engineTool.DOLocalMoveX(2.18f, 0.75f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            engineTool.GetComponent<SpriteDrag>().enabled = true;
            var tipFather = transform.Find("NewEngineTip");
            tipFather.position = engineTool.transform.position;
            tipFather.DOMove(m_enginePos.position, 1f).SetLoops(-1).SetEase(Ease.Linear);
            engineTool.GetComponent<SpriteCollisionTriggerTool>().tips = tipFather;
            tipFather.gameObject.SetActive(true);
        });

        //3.拖动到坏发动机位置
        tool.onHover.AddListener(() =>
        {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1f);

            tool.drager.enabled = false;
            Destroy(tool.GetComponent<Collider2D>());
            tool.transform.parent = m_enginePos.parent;
            tool.transform.DOMove(m_enginePos.position + Vector3.up * 0.15f, 0.2f);
            tool.transform.DOMove(m_enginePos.position, 0.5f).SetDelay(0.3f);
            tool.transform.DOScale(m_enginePos.localScale, 0.5f).OnComplete(() =>
            {
                // The placeholder goes away and m_enginePos now holds the installed engine, which
                // the last wrench step destroys. The engine also gets the car mask's first
                // material, the same material the mask texture was set on in Init.
                Destroy(m_enginePos.gameObject);
                m_enginePos = tool.transform;
                tool.GetComponent<SpriteRenderer>().sharedMaterial = m_CarMask.maskMaterials[0];
                // Invoke finds the method by its name string, so renaming ShowWrechTool2 would
                // quietly stop the second wrench pass.
                Invoke("ShowWrechTool2", 0.25f);
            });
        });
    }

    //替完新的发动机后，开始固定
    void ShowWrechTool2()
    {
        var col2d = m_Screw1.transform.parent.gameObject.AddComponent<BoxCollider2D>();
        col2d.isTrigger = true;
        col2d.offset = new Vector2(0.25f, 0.25f);
        col2d.size = new Vector2(0.5f, 0.5f);

        col2d = m_Screw2.transform.parent.gameObject.AddComponent<BoxCollider2D>();
        col2d.isTrigger = true;
        col2d.offset = new Vector2(0.25f, 0.25f);
        col2d.size = new Vector2(0.5f, 0.5f);

        var wrechToolController = wrechTool.GetComponent<SpriteCollisionTriggerTool>();
        wrechToolController.cols = new Collider2D[] { m_Screw1.GetComponentInParent<Collider2D>(), m_Screw2.GetComponentInParent<Collider2D>() };

        ShowWrechTool();
    }


    public void ShowPump()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        AudioManager.Instance.PlaySoundEffect("InGame/repair_shop/9 - Let me pump the tier", 1f);
        pumpTool.gameObject.SetActive(true);

        // An empty GameObject under the tyre, at local (0.1, −0.77), gives a point that follows
        // the tyre. The pump jumps to that point's world position plus (0.5, −0.25), one hop of
        // height 1.3 lasting 1 s.
        var pumpPos = new GameObject();
        pumpPos.transform.parent = m_Tyre.transform;
        pumpPos.transform.localPosition = new Vector3(0.1f, -0.77f);

        // The pump's collider stays off during the jump and comes back on with the tip, so it
        // can't be pressed while it is still moving.
        pumpTool.GetComponentInChildren<Collider2D>().enabled = false;

        pumpTool.DOJump(pumpPos.transform.position + new Vector3(0.5f, -0.25f), 1.3f, 1, 1).OnComplete(() =>
        {
            pumpTool.GetComponentInChildren<Collider2D>().enabled = true;
            pumpTool.Find("Pump2/Tip").gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Each press moves the pressed part up 0.5 and back, then swaps the tyre sprite to the next
    /// stage. The collider is off while this plays, so a fast double press counts only once.
    /// </summary>
    public void OnDownPump(Collider2D col)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        pumpTool.Find("Pump2/Tip").gameObject.SetActive(false);

        m_pumpCount++;

        col.enabled = false;
        var s = DOTween.Sequence();
        // Both tweens are built before the sequence plays, so both read the original local
        // position. The part goes up 0.5 over 0.3 s, then back to where it started over 0.5 s.
        s.Append(col.transform.DOLocalMove(col.transform.localPosition + Vector3.up * 0.5f, 0.3f));
        s.Append(col.transform.DOLocalMove(col.transform.localPosition, 0.5f));
        s.Play().OnComplete(() =>
        {
            col.enabled = true;
            AudioManager.Instance.PlaySoundEffect("UI/Show", 1f);
            StartCoroutine(LoadTextureAndReplaceSprite("repair/tai" + m_pumpCount + ".png", m_Tyre));
            // After the third press m_pumpCount is 4, so tai4.png is loaded, the collider is
            // destroyed and the pump leaves to x 5.08 before the towel is unlocked.
            if (m_pumpCount == 4)
            {
                Destroy(col);
                GamePageManager.gamePageInstance.PlayRandomSoundImmediately();
                pumpTool.DOLocalMoveX(5.08f, 0.75f).SetEase(Ease.InBack).SetDelay(0.15f).OnComplete(() =>
                {
                    Destroy(pumpTool.gameObject);
                    RepairPageManager.Instance.uiController.EnableTowel();
                });
            }
        });
    }

    /// <summary>
    /// Loads a PNG from the streaming assets path and puts it on the renderer as a new sprite with
    /// its pivot in the centre at 100 pixels per unit. The optional callback gets true on success
    /// and false on error. The old sprite and its texture are destroyed only when the sprite is not
    /// packed and has a texture; otherwise the renderer's sprite is just cleared.
    /// </summary>
    IEnumerator LoadTextureAndReplaceSprite(string url, SpriteRenderer sr, System.Action<bool> callBack = null)
    {
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                // DestroyImmediate frees the previous texture and sprite now instead of at the end
                // of the frame, so repeated tyre or light swaps don't pile up.
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            else if (sr.sprite)
            {
                sr.sprite = null;
            }

            if (string.IsNullOrEmpty(www.error) || www.error.Length == 0)
            {
                Texture2D tex = www.textureNonReadable;
                tex.wrapMode = TextureWrapMode.Clamp;
                var st = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
                sr.sprite = st;
                // The texture is named after its load path.
                tex.name = url;

                if (callBack != null)
                    callBack(true);
            }
            else
            {
                print(www.error);
                if (callBack != null)
                    callBack(false);
            }
        }

        // The WWW is disposed after both the success and the error branch.
        www.Dispose();
    }

    public void ShowTowel()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);

        towelTool.gameObject.SetActive(true);
        // The towel is aimed at the body's collider, which is the PolygonCollider2D that Init
        // added.
        towelTool.GetComponent<SpriteCollisionTriggerTool>().cols = new Collider2D[] { m_Body.GetComponent<Collider2D>() };
        towelTool.GetComponent<SpriteDrag>().enabled = false;
        towelTool.DOLocalMoveX(2.3f, 0.7f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            towelTool.GetComponent<SpriteDrag>().enabled = true;
        });

        RepairPageManager.Instance.uiController.ShowProgressBarUI();
    }

    /// <summary>
    /// Each hover takes 0.0035 off the dust alpha and reports 1 − alpha as progress. From full
    /// alpha that takes about 286 hovers, and an alpha of 0.65 shows 35 %.
    /// </summary>
    public void OnTowelHover(SpriteCollisionTriggerTool tool)
    {
        var color = m_Dust.color;
        color.a -= 0.0035f;

        RepairPageManager.Instance.uiController.SetProgress(1f - color.a);

        // Once alpha reaches 0 or below, it is clamped to 0, the towel's drag is turned off and it
        // leaves to x 5.23, and the lights step is unlocked. Later hovers, if any, keep the alpha
        // clamped at 0.
        if (color.a <= 0)
        {
            color.a = 0;

            GamePageManager.gamePageInstance.PlayRandomSoundImmediately();
            towelTool.GetComponent<SpriteDrag>().enabled = false;
            towelTool.DOLocalMoveX(5.23f, 0.6f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(towelTool.gameObject);
                RepairPageManager.Instance.uiController.EnableLights();
            });

            RepairPageManager.Instance.uiController.SetProgress(1f);
            RepairPageManager.Instance.uiController.PlayProgressBarParticle();
            RepairPageManager.Instance.uiController.HideProgressBarUI(1.5f);
        }

        m_Dust.color = color;
    }

    /// <summary>
    /// Each old light is copied into an empty slot. The copy has no sprite, drag or trigger tool,
    /// sits on DropLayer, and has its collider turned off. It keeps the original's name ("light_l"
    /// or "light_r"), which OnLightHover uses to tell the two slots apart and to build the new
    /// sprite's file name.
    /// </summary>
    public void StartLight()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);


        m_CloneLightL = GameObject.Instantiate(m_LightL.gameObject);
        m_CloneLightL.name = m_LightL.name;
        m_CloneLightL.layer = LayerMask.NameToLayer("DropLayer");
        Destroy(m_CloneLightL.GetComponent<SpriteDrag>());
        Destroy(m_CloneLightL.GetComponent<SpriteCollisionTriggerTool>());
        m_CloneLightL.transform.parent = m_LightL.transform.parent;
        m_CloneLightL.transform.localPosition = m_LightL.transform.localPosition;
        m_CloneLightL.transform.localRotation = m_LightL.transform.localRotation;
        m_CloneLightL.transform.localScale = m_LightL.transform.localScale;
        m_CloneLightL.GetComponent<Collider2D>().enabled = false;
        m_CloneLightL.GetComponent<SpriteRenderer>().sprite = null;

        m_CloneLightR = GameObject.Instantiate(m_LightR.gameObject);
        m_CloneLightR.name = m_LightR.name;
        m_CloneLightR.layer = LayerMask.NameToLayer("DropLayer");
        Destroy(m_CloneLightR.GetComponent<SpriteDrag>());
        Destroy(m_CloneLightR.GetComponent<SpriteCollisionTriggerTool>());
        m_CloneLightR.transform.parent = m_LightR.transform.parent;
        m_CloneLightR.transform.localPosition = m_LightR.transform.localPosition;
        m_CloneLightR.transform.localRotation = m_LightR.transform.localRotation;
        m_CloneLightR.transform.localScale = m_LightR.transform.localScale;
        m_CloneLightR.GetComponent<Collider2D>().enabled = false;
        m_CloneLightR.GetComponent<SpriteRenderer>().sprite = null;

        // The old lights can be dragged only after the dustbin has slid in. Their bin listeners
        // are added inside this callback, so each light is aimed at the dustbin once per
        // StartLight call.
        dustbine.gameObject.SetActive(true);
        dustbine.DOLocalMoveX(2.5f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            m_LightL.GetComponent<SpriteDrag>().enabled = true;
            m_LightR.GetComponent<SpriteDrag>().enabled = true;

            var destLightL = m_LightL.GetComponent<SpriteCollisionTriggerTool>();
            destLightL.cols = new Collider2D[] { dustbine.GetComponent<Collider2D>() };
            destLightL.onHover.AddListener(DestroyLightL);

            var destLightR = m_LightR.GetComponent<SpriteCollisionTriggerTool>();
            destLightR.cols = new Collider2D[] { dustbine.GetComponent<Collider2D>() };
            destLightR.onHover.AddListener(DestroyLightR);

            //提示小箭头


            var tipFather = transform.Find("RemoveLitTips");
            tipFather.gameObject.SetActive(true);

            // RemoveLitTips must have at least two children: child 0 loops from the left light to
            // the bin, and child 1 from the right light.
            var tipL = tipFather.GetChild(0);
            tipL.position = m_LightL.transform.position;
            tipL.DOMove(dustbine.position + Vector3.up * 0.15f, 1f).SetLoops(-1).SetEase(Ease.Linear);
            m_LightL.GetComponent<SpriteCollisionTriggerTool>().tips = tipL;

            var tipR = tipFather.GetChild(1);
            tipR.position = m_LightR.transform.position;
            tipR.DOMove(dustbine.position + Vector3.up * 0.15f, 1f).SetLoops(-1).SetEase(Ease.Linear);
            m_LightR.GetComponent<SpriteCollisionTriggerTool>().tips = tipR;
        });
    }

    /// <summary>
    /// The light's drag and collider are removed first so it can't trigger the bin again. Sorting
    /// order 2 keeps it visible while it drops in. It hops 0.15 above the bin's centre, then in the
    /// next 0.5 s it drops to 0.5 below, spins once and shrinks to zero, and after that the delete
    /// count goes up.
    /// </summary>
    void DestroyLightL()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1f);

        Destroy(m_LightL.GetComponent<SpriteDrag>());
        Destroy(m_LightL.GetComponent<Collider2D>());

        m_LightL.GetComponent<SpriteRenderer>().sortingOrder = 2;
        var destCollider = dustbine.GetComponent<CircleCollider2D>();
        m_LightL.transform.DOMove(destCollider.bounds.center + Vector3.up * 0.15f, 0.2f);
        m_LightL.transform.DOMove(destCollider.bounds.center - Vector3.up * 0.5f, 0.5f).SetDelay(0.2f);
        m_LightL.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360).SetDelay(0.2f);
        m_LightL.transform.DOScale(Vector3.zero, 0.5f).SetDelay(0.2f).OnComplete(() =>
        {
            Destroy(m_LightL.gameObject);
            m_DeleteLight++;
            CheckDeleteLightCount();
        });
    }

    /// <summary>
    /// Does the same for the right light as DestroyLightL does for the left one; both feed the same
    /// counter.
    /// </summary>
    void DestroyLightR()
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1f);

        Destroy(m_LightR.GetComponent<SpriteDrag>());
        Destroy(m_LightR.GetComponent<Collider2D>());

        m_LightR.GetComponent<SpriteRenderer>().sortingOrder = 2;
        var destCollider = dustbine.GetComponent<CircleCollider2D>();
        m_LightR.transform.DOMove(destCollider.bounds.center + Vector3.up * 0.15f, 0.2f);
        m_LightR.transform.DOMove(destCollider.bounds.center - Vector3.up * 0.5f, 0.5f).SetDelay(0.2f);
        m_LightR.transform.DOLocalRotate(new Vector3(0, 0, 360), 0.5f, RotateMode.FastBeyond360).SetDelay(0.2f);
        m_LightR.transform.DOScale(Vector3.zero, 0.5f).SetDelay(0.2f).OnComplete(() =>
        {
            Destroy(m_LightR.gameObject);
            m_DeleteLight++;
            CheckDeleteLightCount();
        });
    }

    /// <summary>
    /// Runs only when both lights have been binned. The dustbin leaves and is destroyed. The light
    /// tool whose name ends in the selected car number (for example a name ending in "3" when
    /// selectCar is 3) is then aimed at both empty slots. Only the last character is compared, so
    /// this match holds for single-digit car numbers.
    /// </summary>
    private void CheckDeleteLightCount()
    {
        if (m_DeleteLight == 2)
        {
            dustbine.DOLocalMoveX(5.32f, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(dustbine.gameObject);
            });

            foreach (SpriteCollisionTriggerTool lightTool in RepairPageManager.Instance.uiController.lights)
            {
                if (lightTool.name.Substring(lightTool.name.Length - 1) == GameManager.Instance.selectCar + string.Empty)
                {
                    lightTool.cols = new Collider2D[] { m_CloneLightL.GetComponent<Collider2D>(), m_CloneLightR.GetComponent<Collider2D>() };

                }
            }

            var tipFather = transform.Find("NewLightTips");
            // NewLightTips child 0 goes 0.15 below the left slot and child 1 0.15 below the right
            // slot.
            tipFather.GetChild(0).position = m_CloneLightL.transform.position - Vector3.up * 0.15f;
            tipFather.GetChild(1).position = m_CloneLightR.transform.position - Vector3.up * 0.15f;

            RepairPageManager.Instance.uiController.ShowLightsBar();
        }
    }

    public void OnLightHover(SpriteCollisionTriggerTool tool)
    {
        // Nothing happens unless the tool reports a hovered collider.
        if (tool.hoverCollider2D)
        {
            if (tool.hoverCollider2D.name.Equals("light_l"))
            {
                transform.Find("NewLightTips").GetChild(0).gameObject.SetActive(false);
            }
            else if (tool.hoverCollider2D.name.Equals("light_r"))
            {
                transform.Find("NewLightTips").GetChild(1).gameObject.SetActive(false);
            }

            AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1f);

            // The slot's scale is saved and set to zero, so the new sprite pops in with an OutBack
            // scale over 0.5 s. The sprite file name comes from the car number and the slot's
            // name, for example "repair/repair2_light_l.png".
            var sr = tool.hoverCollider2D.GetComponent<SpriteRenderer>();
            var scale = sr.transform.localScale;
            sr.transform.localScale = Vector3.zero;
            StartCoroutine(LoadTextureAndReplaceSprite("repair/repair" + GameManager.Instance.selectCar + "_" + tool.hoverCollider2D.name + ".png"
                , sr));
            sr.transform.DOScale(scale, 0.5f).SetEase(Ease.OutBack);

            AudioManager.Instance.PlaySoundEffect("UI/Show", 1f);

            m_AddLightCount++;

            // The light tool goes back to its drag start point, and the filled slot loses its
            // collider so it can't be filled twice. Once both are fitted, the tool component is
            // destroyed and the lights bar is hidden.
            tool.drager.BackPosition();
            tool.Reset();
            Destroy(tool.hoverCollider2D);

            if (m_AddLightCount == 2)
            {
                GamePageManager.gamePageInstance.PlayRandomSoundImmediately();
                Destroy(tool);
                RepairPageManager.Instance.uiController.HideLightsbar();
            }
        }
    }

    public void ShowBursh()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
        AudioManager.Instance.PlaySoundEffect("InGame/repair_shop/10 - Time to recoat the car", 1f);

        brushTool.gameObject.SetActive(true);

         // The rust parts are looked up here, not in Init. Their renderers feed the average used
         // for progress in OnBurshToolHover, so this must run before any brush hover.
         m_rust1 = m_Car.Find("rust1");
         m_rust2 = m_Car.Find("rust2");
         m_rust3 = m_Car.Find("rust3");
         m_rust1Render = m_rust1.GetComponent<SpriteRenderer>();
         m_rust2Render = m_rust2.GetComponent<SpriteRenderer>();
         m_rust3Render = m_rust3.GetComponent<SpriteRenderer>();

        var brushToolController = brushTool.GetComponentInChildren<SpriteCollisionTriggerTool>();
        brushToolController.cols = new Collider2D[] { m_rust1.GetComponent<Collider2D>(), m_rust2.GetComponent<Collider2D>(), m_rust3.GetComponent<Collider2D>() };

        // selectCar is used as 1-based here: car 1 takes carParams[0].color for the paint in the
        // bucket.
        brushTool.Find("bucket/Paint").GetComponent<SpriteRenderer>().color = GameManager.Instance.carParams[GameManager.Instance.selectCar - 1].color;

        brushTool.GetComponentInChildren<SpriteDrag>().enabled = false;

        brushTool.DOLocalMoveX(2.3f, 0.75f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            brushTool.GetComponentInChildren<SpriteDrag>().enabled = true;
        });

        RepairPageManager.Instance.uiController.ShowProgressBarUI();


        //小提示
        var tipFather = transform.Find("BrushTips");
        // Each BrushTips child is placed 0.15 above the matching rust collider. OnBurshToolHover
        // later finds a tip by the hovered rust's name, so the tip children must be named the same
        // as the rust objects.
        tipFather.GetChild(0).position = brushToolController.cols[0].transform.position + Vector3.up * 0.15f;
        tipFather.GetChild(1).position = brushToolController.cols[1].transform.position + Vector3.up * 0.15f;
        tipFather.GetChild(2).position = brushToolController.cols[2].transform.position + Vector3.up * 0.15f;
    }

    public void ShowBuck()
    {
        var buck = brushTool.Find("bucket");
        // DOKill(false) stops the bucket's current slide without jumping it to its end, so quick
        // show/hide calls turn it around from wherever it is.
        buck.DOKill(false);
        buck.DOLocalMoveX(0, 0.25f).SetEase(Ease.InOutCirc);
    }

    public void HideBuck()
    {
        var buck = brushTool.Find("bucket");
        buck.DOKill(false);
        buck.DOLocalMoveX(3.1f, 0.25f).SetEase(Ease.InOutCirc);
    }

    /// <summary>
    /// Each hover on a rust patch takes 0.007 off its alpha. At 0.1 or below it snaps to 0, plays a
    /// particle that lasts 1 s, removes its tip and destroys its collider, so the patch stops
    /// responding. From full alpha that is about 129 hovers per patch.
    /// </summary>
    public void OnBurshToolHover(SpriteCollisionTriggerTool tool)
    {
        if (tool.hoverCollider2D)
        {
            var sr = tool.hoverCollider2D.GetComponent<SpriteRenderer>();
            var alpha = sr.color;
            alpha.a -= 0.007f;
            if (alpha.a <= 0.1f)
            {
                alpha.a = 0;

                var particle = Instantiate(brushParticle);
                particle.parent = tool.hoverCollider2D.transform.parent;
                particle.localPosition = tool.hoverCollider2D.transform.localPosition;
                particle.localScale = Vector3.zero;
                particle.GetComponent<ParticleSystem>().Play();
                Destroy(particle.gameObject, 1f);


                Destroy(transform.Find("BrushTips").Find(tool.hoverCollider2D.name).gameObject);
                Destroy(tool.hoverCollider2D);
            }
            sr.color = alpha;
        }

        // Progress is 1 minus the average alpha of the three patches, read on every call even when
        // nothing was hovered. A patch above 0.1 on its own keeps the average above 0.03, so the
        // 0.01 finish line is reached once all three have snapped to 0.
        var f0 = m_rust1Render.color.a;
        var f1 = m_rust2Render.color.a;
        var f2 = m_rust3Render.color.a;
        var average = (f0 + f1 + f2) / 3f;
        RepairPageManager.Instance.uiController.SetProgress(1f - average);
        if (average <= 0.01f)
        {
            // When finished, the brush's drag is turned off and it leaves to x 6. After that, the
            // scene's GameOver is called and the finish particle plays while moving to local x 6.8
            // over 2 s, then stops.
            brushTool.GetComponentInChildren<SpriteDrag>().enabled = false;
            GamePageManager.gamePageInstance.PlayRandomSoundImmediately();
            brushTool.DOLocalMoveX(6, 0.75f).SetEase(Ease.InBack)
                .OnComplete(() =>
                {
                    Destroy(brushTool.gameObject);
                    RepairPageManager.Instance.GameOver();

                    AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f);

                    finishParticle.Play();
                    finishParticle.transform.DOLocalMoveX(6.8f, 2f).SetDelay(0.2f).OnComplete(() =>
                    {
                        finishParticle.Stop();
                    });
                });

            RepairPageManager.Instance.uiController.SetProgress(1f);
            RepairPageManager.Instance.uiController.PlayProgressBarParticle();
            RepairPageManager.Instance.uiController.HideProgressBarUI(1.5f);
        }
    }
}
