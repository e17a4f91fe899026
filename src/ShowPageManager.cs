/*
 * Controls the show page. Before preloading, it queues the selected car's wheel, body and window
 * sprites plus its mask texture. It then initialises the view and UI controllers. Once the loading
 * overlay is removed, it enters the show module and starts the intro. The rate-us popup appears
 * only on the first visit, because a PlayerPrefs key records that it has been shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ShowPageManager : GamePageManager
{
    public static ShowPageManager Instance;

    public ShowPageViewController viewController;
    public ShowPageUIController uiController;

    void Awake()
    {
        Instance = this;
    }

    public override void StartPreLoad()
    {
        List<Asset> assets = new List<Asset>();
        string s;
        s = "car/wheel_1.png";
        assets.Add(CreateAsset(s, AssetType.Sprite));
        // For example, selectCar 2 gives "car/car2_body.png". ShowPageViewController reads the
        // sprite caches with these same path strings.
        s = "car/car" + GameManager.Instance.selectCar + "_body.png";
        assets.Add(CreateAsset(s, AssetType.Sprite));
        s = "car/car" + GameManager.Instance.selectCar + "_win.png";
        assets.Add(CreateAsset(s, AssetType.Sprite));
        s = "car/car" + GameManager.Instance.selectCar + "_mask.png";
        // The mask is loaded as a Texture2D rather than a Sprite because the view sets it on the
        // SpriteMask material.
        assets.Add(CreateAsset(s, AssetType.Texture2D));
        AddPreloadAssets(assets);
        base.StartPreLoad();
    }

    Asset CreateAsset(string url, AssetType type = AssetType.Sprite, bool readable = false)
    {
        // Builds assets with a centred pivot and a FullRect mesh; they are not readable unless
        // asked for.
        return new Asset()
        {
            path = url,
            pivot = Vector2.one * 0.5f,
            type = type,
            meshType = SpriteMeshType.FullRect,
            readable = readable
        };
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_show", false);
        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim()
    {
        // Waits 0.1 s before the buttons begin their pop-in animation.
        yield return new WaitForSeconds(0.1f);
        uiController.ShowAnim();
        if (!PlayerPrefs.HasKey("ShowRateUs"))
        {
            yield return new WaitForEndOfFrame();
            RateUsPopUp rateUs = Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
            rateUs.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
            rateUs.transform.localScale = Vector3.one;
            rateUs.transform.localPosition = Vector3.zero;
            // The key is written right after the popup is created, so later visits skip it; Save
            // writes PlayerPrefs to disk at once.
            PlayerPrefs.SetInt("ShowRateUs", 1);
            PlayerPrefs.Save();
        }
    }

    protected override void OnUnlockAds()
    {
        uiController.OnUnlockAds();
    }
}
