using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RepairTests : GameTest
{
    /// <summary>
    /// Turns a transform into a draggable trigger tool: a square BoxCollider2D of side size, a
    /// SpriteDrag and a SpriteCollisionTriggerTool. The 0.4 default is used for hand tools; car
    /// parts and the UI lights pass 1.
    /// </summary>
    static SpriteCollisionTriggerTool Tool(Transform t, float size = 0.4f)
    {
        t.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one * size;
        t.gameObject.AddComponent<SpriteDrag>();
        var tool = t.gameObject.AddComponent<SpriteCollisionTriggerTool>();
        // Starts cols as an empty array rather than null, so the later Assert.Empty and Length
        // checks on ui.lights have an array to read.
        tool.cols = new Collider2D[0];
        return tool;
    }

    /// <summary>
    /// Creates a named child with the given components and places it at (x, y) in the parent's
    /// local space.
    /// </summary>
    static Transform Part(Transform parent, string name, float x, float y, params System.Type[] types)
    {
        Transform t = Child(parent, name, types).transform;
        t.localPosition = new Vector3(x, y);
        return t;
    }

    /// <summary>
    /// Adds a tip group under the view, with one empty child per name. For example, BrushTips gets
    /// rust1 to rust3 to match the three rust patches.
    /// </summary>
    static void Tips(Transform view, string name, params string[] children)
    {
        Transform t = Child(view, name).transform;
        foreach (string c in children)
            Child(t, c);
    }

    /// <summary>
    /// Simulates one pointer drag: press at the tool's current world position, move to the target,
    /// then release.
    /// </summary>
    static void Drag(Transform tool, Vector3 to)
    {
        Press(tool.position);
        MoveTo(to);
        Release();
    }

    /// <summary>
    /// Reads the texture name of the sprite currently shown, which the stage assertions compare
    /// against resource paths.
    /// </summary>
    static string Tex(Transform t)
    {
        return t.GetComponent<SpriteRenderer>().sprite.texture.name;
    }

    /// <summary>
    /// Selecting car 2 before building makes the page load the Repair/Car2 prefab set up just
    /// below.
    /// </summary>
    RepairPageManager Page()
    {
        GameManager.Instance.selectCar = 2;
        Stage();
        CommonPrefabs();
        Prefab<Transform>("Repair/Car2", car =>
        {
            Child(car, "mask", typeof(SpriteMask));
            foreach (string n in new[] { "back", "tyre", "body", "dust", "coverh", "cover" })
                Child(car, n, typeof(SpriteRenderer));
            // The lights and the old engine get tool components but start with SpriteDrag
            // disabled. This leaves the page to decide when they may be dragged away.
            foreach (var (n, x, y) in new[] { ("light_l", -4f, 0.5f), ("light_r", 4f, 0.5f), ("engine", -2f, -1f) })
            {
                Transform t = Part(car, n, x, y, typeof(SpriteRenderer));
                Tool(t, 1);
                t.GetComponent<SpriteDrag>().enabled = false;
            }
            Transform shift = Part(car, "engine_shift", -2, 1, typeof(SpriteRenderer));
            // Builds the two screws on engine_shift at (-2, 1): P1Mask at local x -0.6 and P2Mask
            // at +0.6, each holding a sprite child P1 or P2. The wrench is later dragged onto
            // these masks.
            for (int i = 1; i <= 2; i++)
                Child(Part(shift, "P" + i + "Mask", i == 1 ? -0.6f : 0.6f, 0, typeof(BoxCollider2D)), "P" + i, typeof(SpriteRenderer));
            Part(car, "rust1", 1.5f, -1, typeof(SpriteRenderer), typeof(BoxCollider2D));
            Part(car, "rust2", 3, -1.3f, typeof(SpriteRenderer), typeof(BoxCollider2D));
            Part(car, "rust3", -3.5f, -1.3f, typeof(SpriteRenderer), typeof(BoxCollider2D));
        });
        // The page's preload list is emptied and its dialog deactivated before the page starts, so
        // it begins without loading assets or showing the intro dialog.
        return Build<RepairPageManager>("Repair", null, p =>
        {
            p.preLoadTextures = new BasePageManager.Asset[0];
            p.dialogController.gameObject.SetActive(false);
            p.dialogController.mm.gameObject.AddComponent<Animator>();
            RepairViewController v = p.viewController;
            RepairUIController ui = p.uiController;
            Transform vt = v.transform;
            Tips(vt, "WrechTip");
            Tips(vt, "RemoveWrechTip");
            Tips(vt, "NewEngineTip");
            Tips(vt, "RemoveLitTips", "l", "r");
            Tips(vt, "NewLightTips", "l", "r");
            Tips(vt, "BrushTips", "rust1", "rust2", "rust3");
            var w = Tool(v.wrechTool);
            w.onHover.AddListener(() => v.OnWrechToolHover(w));
            v.engineTool.gameObject.AddComponent<SpriteRenderer>();
            Tool(v.engineTool, 1);
            var tw = Tool(v.towelTool);
            tw.onHover.AddListener(() => v.OnTowelHover(tw));
            var b = Tool(Child(v.brushTool, "brush").transform);
            b.onHover.AddListener(() => v.OnBurshToolHover(b));
            Child(Child(v.brushTool, "bucket").transform, "Paint", typeof(SpriteRenderer));
            Child(Child(v.pumpTool, "Pump2", typeof(BoxCollider2D)).transform, "Tip").SetActive(false);
            v.dustbine.gameObject.AddComponent<CircleCollider2D>();
            v.brushParticle.gameObject.AddComponent<ParticleSystem>();
            v.wrechTool.localPosition = new Vector3(5.1f, -1.16f);
            v.engineTool.localPosition = new Vector3(5, -3.5f);
            v.dustbine.localPosition = new Vector3(5.32f, -3);
            v.towelTool.localPosition = new Vector3(5.2f, -3);
            v.brushTool.localPosition = new Vector3(6, -3);
            // Every tool starts hidden; the Show* calls in the test bring up each one in its
            // stage.
            foreach (Transform t in new[] { v.wrechTool, v.engineTool, v.dustbine, v.pumpTool, v.towelTool, v.brushTool })
                t.gameObject.SetActive(false);
            ui.lights = new SpriteCollisionTriggerTool[2];
            // Two replacement lights sit in the UI at x = -6 + 1.5·i, so at (-6, -4) and (-4.5,
            // -4). Each forwards hover to OnLightHover.
            for (int i = 0; i < 2; i++)
            {
                var l = Tool(Part(ui.transform, "light" + (i + 1), -6 + 1.5f * i, -4), 1);
                l.onHover.AddListener(() => v.OnLightHover(l));
                ui.lights[i] = l;
            }
            // Only the wrench button starts enabled; the test checks that each later button is
            // enabled by the page as the stage before it is finished.
            foreach (Button btn in new[] { ui.btnWrench, ui.btnPump, ui.btnTowel, ui.btnLight, ui.btnBursh })
            {
                btn.transform.SetParent(ui.bottomBarContent, false);
                btn.enabled = btn == ui.btnWrench;
            }
            ui.btnMap.transform.localScale = Vector3.one * 0.8f;
        });
    }

    [Fact]
    public void RepairCarTwoFromScrewsToRustThenRacing()
    {
        RepairPageManager page = Page();
        RepairViewController v = page.viewController;
        RepairUIController ui = page.uiController;
        // After the intro time the dialog object counts as destroyed (a destroyed Unity object
        // compares false). The map button keeps its 0.8 scale and the bottom bar has moved to y
        // -20.
        Run(9f);
        Assert.False(page.dialogController);
        Assert.Equal(0.8f, ui.btnMap.transform.localScale.x, 3);
        Assert.Equal(-20f, ui.bottomBar.anchoredPosition.y, 1);
        Transform car = v.GetComponentInChildren<SpriteMask>().transform.parent;
        Transform shift = car.Find("engine_shift"), engine = car.Find("engine");

        // Unscrewing P2 and then P1 hides the wrench and lifts P1 to local y 0.3. Dropping the old
        // engine on the dustbine then destroys it.
        v.ShowWrechTool();
        Run(1f);
        Drag(v.wrechTool, shift.Find("P2Mask").position);
        Run(3f);
        Drag(v.wrechTool, shift.Find("P1Mask").position);
        Run(4.5f);
        Assert.False(v.wrechTool.gameObject.activeSelf);
        Assert.Equal(0.3f, shift.Find("P1Mask/P1").localPosition.y, 2);
        Drag(engine, v.dustbine.position);
        Run(3f);
        Assert.False(engine);
        // (-2, -1) is where the old engine stood. Dropping the new engine there makes it a child
        // of the car.
        Drag(v.engineTool, new Vector3(-2, -1));
        Run(2f);
        Assert.Equal(car, v.engineTool.parent);
        // Screwing both back in, dragged slightly off the mask centres, destroys engine_shift and
        // enables the pump button.
        Drag(v.wrechTool, shift.Find("P1Mask").position + new Vector3(0.25f, 0.25f));
        Run(3f);
        Drag(v.wrechTool, shift.Find("P2Mask").position + new Vector3(0.25f, 0.25f));
        Run(4f);
        Assert.False(shift);
        Assert.True(ui.btnPump.enabled);

        v.ShowPump();
        Run(1.2f);
        Collider2D pump = v.pumpTool.GetComponentInChildren<Collider2D>();
        // Each pump press advances the tyre texture by one step, tai2 through tai4. The pump tool
        // is gone 1.5 s after the third press.
        for (int i = 2; i <= 4; i++)
        {
            v.OnDownPump(pump);
            Run(1f);
            Assert.Equal("repair/tai" + i + ".png", Tex(car.Find("tyre")));
        }
        Run(1.5f);
        Assert.False(v.pumpTool);
        Assert.True(ui.btnTowel.enabled);

        v.ShowTowel();
        Run(1f);
        // 300 towel strokes around (0, 0.3) clear the dust to alpha 0 and fill the progress bar to
        // 1.
        Scrub(v.towelTool, new Vector3(0, 0.3f), 300);
        Run(1.5f);
        Assert.Equal(0f, car.Find("dust").GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(1f, ui.progressBar.progress);
        Assert.True(ui.btnLight.enabled);

        v.StartLight();
        Run(1f);
        // After both old lights go into the dustbine, light 1 overlaps two colliders and light 0
        // none. Dragging light 1 over the left and then the right socket swaps the right light's
        // texture to the repaired one.
        Drag(car.Find("light_l"), v.dustbine.position);
        Run(1f);
        Drag(car.Find("light_r"), v.dustbine.position);
        Run(3f);
        Assert.Empty(ui.lights[0].cols);
        Assert.Equal(2, ui.lights[1].cols.Length);
        Drag(ui.lights[1].transform, new Vector3(-4, 0.5f));
        Run(1f);
        Drag(ui.lights[1].transform, new Vector3(4, 0.5f));
        Run(3f);
        Assert.Equal("repair/repair2_light_r.png", Tex(car.Find("light_r")));
        Assert.True(ui.btnBursh.enabled);

        v.ShowBursh();
        Run(1.2f);
        Transform brush = v.brushTool.Find("brush");
        // Each scrubbed rust patch fades to alpha 0 and adds a third to the progress bar: 1/3,
        // 2/3, then 1.
        for (int i = 1; i <= 3; i++)
        {
            Transform rust = car.Find("rust" + i);
            Scrub(brush, rust.position, 129);
            Run(0.5f);
            Assert.Equal(0f, rust.GetComponent<SpriteRenderer>().color.a);
            Assert.Equal(i / 3f, ui.progressBar.progress, 3);
        }
        Run(2f);
        Assert.False(v.brushTool);
        Assert.True(ui.btnFinish.enabled);
        // Finish opens the level-select popup, and choosing racing queues RacingPage as the next
        // scene for Loading.
        ui.OnClickFinishButton();
        Assert.True(ui.levelSelectPopup.activeSelf);
        ui.GotoRacing();
        Assert.Equal("RacingPage", Loading.current.nextScene);
    }

    [Fact]
    public void LevelSelectShowGoesToShowPage()
    {
        // The UI controller is built on its own, without a repair page; GotoShow alone is enough
        // to queue ShowPage.
        CommonPrefabs();
        Build<RepairUIController>("UI").GotoShow();
        Assert.Equal("ShowPage", Loading.current.nextScene);
    }
}
