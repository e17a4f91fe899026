/*
 * Drives the car-wash page through every washing stage in one end-to-end test. Wash chooses car 2
 * and builds the CleanCarPage prefab. In its setup callback it parents the car parts, turns each
 * tool object into a draggable, collidable tool, and routes tool events and bottom-bar buttons to
 * the view and UI controllers. Wash also stores the page in m_page, which V, U and Progress read,
 * so it has to run before them. The test then advances time, taps each stage's button, rubs that
 * stage's tool over the car, and checks progress, colours and positions before moving on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CarWashTests : GameTest
{
    /// <summary>
    /// Set only by Wash. Until then, V, U and Progress throw on the null page.
    /// </summary>
    CleanCarPageManager m_page;
    CleanCarViewController V { get { return m_page.viewController; } }
    CleanCarUIController U { get { return m_page.uiController; } }
    float Progress { get { return U.progressBar.progress; } }

    /// <summary>
    /// Makes the object a hidden draggable tool at local (8, 3, 0). SpriteDrag and a BoxCollider2D
    /// go on before T, so T finds the collider already present. The collider takes the sprite's
    /// bounds when the object has a SpriteRenderer.
    /// </summary>
    static T Tool<T>(Transform t) where T : Component
    {
        t.gameObject.SetActive(false);
        t.localPosition = new Vector3(8, 3, 0);
        t.gameObject.AddComponent<SpriteDrag>();
        t.gameObject.AddComponent<BoxCollider2D>();
        return t.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The listener closes over tool, so the view method is handed the very tool whose hover fired.
    /// </summary>
    static void Hover(Transform t, Action<SpriteCollisionTriggerTool> on)
    {
        var tool = Tool<SpriteCollisionTriggerTool>(t);
        tool.onHover.AddListener(() => on(tool));
    }

    /// <summary>
    /// The lambda is needed because onClick takes a UnityAction, and a System.Action does not
    /// convert to it.
    /// </summary>
    static void Click(Button b, Action a)
    {
        b.onClick.AddListener(() => a());
    }

    /// <summary>
    /// Clicks with null event data, which the Button stub never reads. The click is dropped unless
    /// the button is interactable, enabled and active, and Run(2f) follows before the caller checks
    /// anything.
    /// </summary>
    static void Tap(Button b)
    {
        b.OnPointerClick(null);
        Run(2f);
    }

    void Wash()
    {
        // Set before the page is built, and the test checks that the body shows car/car2_body.png.
        GameManager.Instance.selectCar = 2;
        Stage();
        CommonPrefabs();
        m_page = Build<CleanCarPageManager>("CleanCarPage", null, p =>
        {
            p.preLoadTextures = new BasePageManager.Asset[0];
            var v = p.viewController;
            var u = p.uiController;
            // Starts hidden. The test expects it to be shown once the car has arrived, and
            // destroyed later.
            p.dialogController.gameObject.SetActive(false);
            p.dialogController.mm.gameObject.AddComponent<Animator>();
            v.car.SetParent(v.container);
            Child(v.car, "WheelTips");
            // Parented under the car so they travel with it.
            foreach (var r in new[] { v.carBody, v.carDust, v.carWin, v.carWater, v.carHighlight, v.carWheelL, v.carWheelR })
                r.transform.SetParent(v.car);
            v.carWheelDustL.transform.SetParent(v.carWheelL.transform);
            v.carWheelDustR.transform.SetParent(v.carWheelR.transform);
            // Water and highlight start fully transparent. Scraping should bring the water alpha
            // to 0.85, and waxing should bring the highlight to 1.
            v.carWater.color = v.carHighlight.color = new Color(1, 1, 1, 0);
            v.brushParticle.gameObject.AddComponent<ParticleSystem>();
            Hover(v.huaShaTool, v.OnHuaShaHover);
            Hover(v.burshTool, v.OnBurshHover);
            // The brush counts only these two wheel-dust colliders, so brushing one wheel gives
            // progress 0.5 and brushing both gives 1.
            v.burshTool.GetComponent<SpriteCollisionTriggerTool>().cols = new Collider2D[]
            {
                v.carWheelDustL.gameObject.AddComponent<BoxCollider2D>(),
                v.carWheelDustR.gameObject.AddComponent<BoxCollider2D>()
            };
            var s = Tool<SpriteAddBubbleTool>(v.sprongTool);
            Child(v.sprongTool, "Icon");
            s.cols = new Collider2D[1];
            s.bubblePrefabs = new[] { new GameObject("Bubble").transform };
            s.bubbleContainer = Child(v.car, "Bubbles").transform;
            s.onCountChange.AddListener(() => v.OnSprongToolChange(s));
            s.onComplete.AddListener(() => v.OnSprongToolComplete(s));
            // Hidden at local x 6. After the wash-brush tap, every remaining bubble is checked to
            // lie left of it.
            v.removeBubbleTool.gameObject.SetActive(false);
            v.removeBubbleTool.localPosition = new Vector3(6, 0, 0);
            Hover(v.towelTool, v.OnTowelHover);
            Hover(v.waxTool, v.OnWaxHover);
            // Hidden until Finish, after which the test expects it active.
            u.levelSelectPopup.SetActive(false);
            Click(u.btnSparyGun, v.ShowHuashaTool);
            Click(u.btnBrash, v.ShowBurshTool);
            Click(u.btnSpong, v.ShowSprongTool);
            Click(u.btnWashBrash, v.ShowRemoveBubbleTool);
            Click(u.btnTowel, v.ShowTowelTool);
            Click(u.btnWax, v.ShowWaxTool);
            Click(u.btnFinish, u.OnClickFinishButton);
        });
    }

    /// <summary>
    /// Scrubs for the given number of frames, then calls Run(1f) before the caller's checks.
    /// </summary>
    static void Rub(Transform t, Vector3 at, int frames)
    {
        Scrub(t, at, frames);
        Run(1f);
    }

    static Vector3 On(SpriteRenderer r)
    {
        return r.transform.position;
    }

    [Fact]
    public void CarIsScrapedBrushedSoapedRinsedToweledWaxedThenLeaves()
    {
        Wash();
        // Timeline: after Run(1f) the car, at scale 0.8, lies between x -7 and -1. After 4 more it
        // stands at x 0, with the dialog up and the bottom bar at y -315. After 9 more the dialog
        // is destroyed and the bar sits at y -5.
        Run(1f);
        Assert.Same(BasePageManager.cacheSprite["car/car2_body.png"], V.carBody.sprite);
        Assert.Equal(0.8f, V.car.localScale.x, 3);
        Assert.InRange(V.car.localPosition.x, -7f, -1f);
        Assert.False(m_page.dialogController.gameObject.activeSelf);
        Run(4f);
        Assert.Equal(0f, V.car.localPosition.x, 3);
        Assert.True(m_page.dialogController.gameObject.activeSelf);
        Assert.Equal(-315f, U.bottomBar.anchoredPosition.y);
        Run(9f);
        // == null is true for a destroyed Unity object, which Assert.Null would not detect.
        Assert.True(m_page.dialogController == null);
        Assert.Equal(-5f, U.bottomBar.anchoredPosition.y);

        Tap(U.btnSparyGun);
        // A point 0.6 above the body's centre, reused for scraping, towelling and waxing.
        Vector3 roof = On(V.carBody) + Vector3.up * 0.6f;
        Rub(V.huaShaTool, roof, 300);
        // 300 frames leave progress between 0.85 and 0.95 and the brush button still disabled. 60
        // more finish the stage: dust alpha 0.15, water alpha 0.85, progress 1.
        Assert.InRange(Progress, 0.85f, 0.95f);
        Assert.False(U.btnBrash.enabled);
        Rub(V.huaShaTool, roof, 60);
        Assert.Equal(0.15f, V.carDust.color.a, 2);
        Assert.Equal(0.85f, V.carWater.color.a, 2);
        Assert.Equal(1f, Progress);

        Tap(U.btnBrash);
        Rub(V.burshTool, On(V.carWheelDustL), 220);
        Assert.Equal(0.5f, Progress, 2);
        // After one wheel, the sponge button is still disabled.
        Run(1f);
        Assert.False(U.btnSpong.enabled);
        Rub(V.burshTool, On(V.carWheelDustR), 220);
        Assert.Equal(1f, Progress);

        Tap(U.btnSpong);
        var sponge = V.sprongTool.GetComponent<SpriteAddBubbleTool>();
        Press(V.sprongTool.position);
        // Sweeps rows across the car: 20 frames to x -3.5, then 40 to x 3.5, rising 0.5 per row
        // from y -0.1. It stops at 40 bubbles or after the row at y 1.9, so there are five rows at
        // most.
        for (float y = -0.1f; y < 2f && sponge.currentCount < 40; y += 0.5f)
        {
            MoveTo(new Vector3(-3.5f, y), 20);
            MoveTo(new Vector3(3.5f, y), 40);
        }
        Release();
        Assert.Equal(40, sponge.currentCount);
        // Each bubble sits 0.001 lower in z than the one before, so bubble 3 is at z -0.003.
        for (int i = 0; i < 40; i++)
            Assert.Equal(-0.001f * i, sponge.bubbles[i].localPosition.z, 5);
        Run(3f);
        Assert.Equal(1f, Progress);
        Tap(U.btnWashBrash);
        Transform box = sponge.bubbleContainer;
        // Midway, some but not all bubbles are gone, and those left lie left of the remove tool.
        // After Run(3f) none remain and the water alpha is 0.2.
        Assert.InRange(box.childCount, 1, 39);
        foreach (Transform b in box)
            Assert.True(b.position.x < V.removeBubbleTool.position.x);
        Run(3f);
        Assert.Equal(0, box.childCount);
        Assert.Equal(0.2f, V.carWater.color.a, 3);

        Tap(U.btnTowel);
        Rub(V.towelTool, roof, 300);
        Assert.Equal(1f, Progress);

        Tap(U.btnWax);
        Rub(V.waxTool, roof, 250);
        Assert.Equal(1f, V.carHighlight.color.a, 2);

        Tap(U.btnFinish);
        Assert.True(U.levelSelectPopup.activeSelf);
        // Each call sets Loading.current.nextScene to its own page, and the second overwrites the
        // first.
        U.OnClickDecorateLevel();
        Assert.Equal("DecoraPage", Loading.current.nextScene);
        U.OnClickRacingLevel();
        Assert.Equal("RacingPage", Loading.current.nextScene);
    }
}
