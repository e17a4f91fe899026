/*
 * Drives the car-decoration page. It queues the selected car's images for preloading, then
 * initializes the view and UI controllers. Once the loading screen is removed, it enters the
 * decoration module and runs a timed intro: the car appears after 0.2 s and the dialog 3.5 s
 * later. StartGame then reveals the UI bars and shows the finish button two seconds on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
public class DecoraCarManager : GamePageManager
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static DecoraCarManager Instance;
    public DecoraCarViewController viewController;
    public DecoraCarUIController uiController;
    public DecoraCarDialogController dialogController;
    // Use this for initialization
    void Awake ()
    {
        Instance = this;
    }

    public override void StartPreLoad ()
    {
        List<Asset> assets = new List<Asset>();
        string url = "car/wheel_1.png";

        assets.Add(CreateAsset(url));
        // Paths depend on GameManager.Instance.selectCar; for example, selectCar 3 gives
        // "car/car3_body.png".
        url = "car/car" + GameManager.Instance.selectCar + "_body.png";
        assets.Add(CreateAsset(url, readable: true));
        url = "car/car" + GameManager.Instance.selectCar + "_mask.png";
        // The mask is loaded as a Texture2D, while the other images load as sprites.
        assets.Add(CreateAsset(url,AssetType.Texture2D));
        url = "car/car" + GameManager.Instance.selectCar + "_win.png";
        assets.Add(CreateAsset(url));
        AddPreloadAssets(assets);
        base.StartPreLoad();
    }

    /// <summary>
    /// Every asset gets a centered pivot and a full-rect mesh; only the type and readability vary.
    /// </summary>
    Asset CreateAsset(string url,AssetType type=AssetType.Sprite,bool readable=false)
    {
        return new Asset
        {
            path = url,
            pivot = Vector2.one * 0.5f,
            type = type,
            meshType = SpriteMeshType.FullRect,
            readable=readable
        };
    }
   
    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_cardecoration", false);
        StartCoroutine(ShowAnim());
    }
    IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(0.2f);
        viewController.ShowCar();
        yield return new WaitForSeconds(3.5f);
        dialogController.gameObject.SetActive(true);
    }
    
    
  
    public void StartGame()
    {
        uiController.ShowAnim();
        uiController.ShowFirstBar();
        // Invoke finds ShowFinishBtn by its name string, so renaming that method silently breaks
        // this delayed call.
        Invoke("ShowFinishBtn", 2);
    }

    void ShowFinishBtn()
    {
        uiController.ShowFinishButton();
    }

    protected override void OnUnlockAds()
    {
        uiController.OnUnlockAds();
    }

    
	
}
