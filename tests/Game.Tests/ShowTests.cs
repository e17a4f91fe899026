/*
 * Checks the show page's car and background setup. Page() picks the car number and the previous
 * scene name, supplies pattern and music clips, reparents the car parts under the plain car, and
 * adds four background toggles with the second one locked. SavedCar() builds a hidden, decorated
 * car like the one stored in GameManager.savedCar, so the tests can see whether the page discards
 * it or uses it in place of the plain car, depending on the previous scene. The last test switches
 * backgrounds through the toggles and checks the locked one before and after the content unlock
 * event.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowTests : GameTest
{
    /// <summary>
    /// Captured inside the Build callback, so tests can reach the view even after the page has
    /// replaced its car.
    /// </summary>
    ShowPageViewController m_view;
    /// <summary>
    /// The car transform the page started with, kept so a test can check whether it was destroyed.
    /// </summary>
    Transform m_plainCar;

    ShowPageManager Page(int car, string from)
    {
        GameManager.Instance.selectCar = car;
        Loading.prevSceneName = from;
        Stage();
        CommonPrefabs();
        ShowPageManager page = Build<ShowPageManager>("ShowPage", null, p =>
        {
            var v = m_view = p.viewController;
            // Four background textures pattern_1..4 and four music clips, with matching indices:
            // toggle i selects bgTextures[i] and bgms[i].
            v.bgTextures = Enumerable.Range(1, 4).Select(i => Resources.Load<Texture>("Decal/pattern_" + i)).ToArray();
            v.bgms = new[] { "show", "magic", "moregame", "congratulations" }.Select(n => Resources.Load<AudioClip>("UI/" + n)).ToArray();
            m_plainCar = v.car;
            v.car.localPosition = new Vector3(1, -2, 0);
            foreach (Component c in new Component[] { v.carBody, v.carWin, v.carWheelL, v.carWheelR })
                c.transform.SetParent(v.car, false);
            for (int i = 0; i < 4; i++)
                Child(p.uiController.bottomAnchor, "Bg" + i, typeof(Toggle));
            // Only toggle 1 gets a Lock child and is made non-interactable; this is the one the
            // last test unlocks.
            Child(p.uiController.bottomAnchor.GetChild(1), "Lock");
            p.uiController.bottomAnchor.GetChild(1).GetComponent<Toggle>().interactable = false;
        });
        Run(1f);
        return page;
    }

    static GameObject SavedCar()
    {
        // The saved car is a SpriteMask root with wheel, body and window sprites cut from
        // pattern_5. It is placed far off at x 3000 and deactivated, so the tests can check that
        // the page reactivates and repositions the copy.
        GameObject car = Child(null, "car(Clone)", typeof(SpriteMask));
        Texture2D t = Resources.Load<Texture2D>("Decal/pattern_5");
        foreach (string n in new[] { "wheel_l", "wheel_r", "car_body", "car_win" })
            Child(car.transform, n, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Sprite.Create(t, new Rect(0, 0, 128, 128), Vector2.one * 0.5f, 100);
        // The sticker starts at sorting order 2 and z -0.0003; the decorate-page test expects the
        // page to move it to z -0.06 and order 0.
        SpriteRenderer sticker = Child(Child(car.transform, "DecoraContainer").transform, "decora", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        sticker.sortingOrder = 2;
        sticker.transform.localPosition = new Vector3(0.5f, 0, -0.0003f);
        car.transform.localPosition = new Vector3(3000, 0, 0);
        car.SetActive(false);
        return car;
    }

    [Fact]
    public void FromAnotherPageThePlainCarIsTintedItsWheelsSpinAndRateUsOpensOnce()
    {
        // Arriving from CleanCarPage destroys the stale saved car and clears the reference. The
        // plain car stays and takes carParams[3], the entry for car 4, as its body colour.
        GameObject stale = GameManager.Instance.savedCar = SavedCar();
        Page(4, "CleanCarPage");
        ShowPageViewController v = m_view;
        Assert.False(stale);
        Assert.Null(GameManager.Instance.savedCar);
        Assert.Same(m_plainCar, v.car);
        Assert.Equal((Color)GameManager.Instance.carParams[3].color, v.carBody.color);
        Assert.Same(BasePageManager.cacheSprite["car/wheel_1.png"], v.carWheelR.sprite);
        Assert.Equal(0.81f, v.car.localScale.x, 3);
        // The wheel turns roughly 100 degrees clockwise in a quarter second. DeltaAngle handles
        // the wrap past 0/360.
        float z = v.carWheelL.transform.localEulerAngles.z;
        Run(0.25f);
        Assert.InRange(Mathf.DeltaAngle(z, v.carWheelL.transform.localEulerAngles.z), -105f, -95f);
        // The first visit shows one rate-us popup and records ShowRateUs = 1.
        Assert.Single(Object.FindObjectsOfType<RateUsPopUp>());
        Assert.Equal(1, PlayerPrefs.GetInt("ShowRateUs"));
    }

    [Fact]
    public void FromTheDecoratePageTheSavedCarReplacesThePlainOne()
    {
        // ShowRateUs is preset to 1, so this visit must not open the popup.
        PlayerPrefs.SetInt("ShowRateUs", 1);
        GameObject saved = GameManager.Instance.savedCar = SavedCar();
        Page(3, "DecoraPage");
        ShowPageViewController v = m_view;
        // The page builds a new active car named "car" from the saved one: parented to the view,
        // at the plain car's position (1, -2, 0), with its own wheel sprites. The saved object
        // stays alive and the plain car is destroyed.
        Transform car = v.car;
        Assert.False(m_plainCar);
        Assert.True(saved);
        Assert.NotSame(saved.transform, car);
        Assert.True(car.gameObject.activeSelf);
        Assert.Equal("car", car.name);
        Assert.Same(v.transform, car.parent);
        Assert.Equal(new Vector3(1, -2, 0), car.localPosition);
        Assert.Same(car.Find("wheel_l").GetComponent<SpriteRenderer>(), v.carWheelL);
        Assert.Equal("pattern_5", v.carWheelL.sprite.texture.name);
        Assert.Same(BasePageManager.cacheSprite["car/car3_body.png"], car.Find("car_body").GetComponent<SpriteRenderer>().sprite);
        // The body sprite, the mask texture and the mask width 9.46 come from the car 3 assets in
        // BasePageManager's caches.
        SpriteMask mask = car.GetComponent<SpriteMask>();
        Assert.Same(BasePageManager.cacheTexture2D["car/car3_mask.png"], mask.maskMaterials[0].GetTexture("_MaskTex"));
        Assert.Equal(9.46f, mask.maskSize.width, 3);
        SpriteRenderer sticker = car.Find("DecoraContainer/decora").GetComponent<SpriteRenderer>();
        Assert.Equal(-0.06f, sticker.transform.localPosition.z, 4);
        Assert.Equal(0, sticker.sortingOrder);
        Assert.Empty(Object.FindObjectsOfType<RateUsPopUp>());
    }

    [Fact]
    public void ABackgroundToggleChangesTextureAndMusicUnlessLockedUntilContentIsUnlocked()
    {
        ShowPageManager page = Page(1, "");
        ShowPageViewController v = m_view;
        Transform bar = page.uiController.bottomAnchor;
        Material bg = v.bg.material;
        // Toggle 3 swaps the background material's texture, plays bgms[3] on an AudioManager
        // source, and shows tree while hiding langan.
        v.ChangeBgTexture(bar.GetChild(3).GetComponent<Toggle>());
        Assert.Same(v.bgTextures[3], bg.GetTexture("_MainTex"));
        Assert.Contains(v.bgms[3], AudioManager.Instance.GetComponents<AudioSource>().Select(a => a.clip));
        Assert.True(v.tree.activeSelf);
        Assert.False(v.langan.activeSelf);
        Toggle locked = bar.GetChild(1).GetComponent<Toggle>();
        // While toggle 1 is locked, selecting it leaves texture 3 in place. After the unlock event
        // it becomes interactable, and it then shows texture 1 with langan visible and tree
        // hidden.
        v.ChangeBgTexture(locked);
        Assert.Same(v.bgTextures[3], bg.GetTexture("_MainTex"));
        Messenger.DispatchEvent("event_unlock_content");
        Run(0.1f);
        Assert.True(locked.interactable);
        v.ChangeBgTexture(locked);
        Assert.Same(v.bgTextures[1], bg.GetTexture("_MainTex"));
        Assert.True(v.langan.activeSelf);
        Assert.False(v.tree.activeSelf);
    }
}
