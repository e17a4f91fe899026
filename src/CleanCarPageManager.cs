/*
 * Prepares and sequences the car-wash page. StartPreLoad queues two shared wheel sprites and six
 * sprites for the selected car before the base loader runs, and Init then readies both
 * controllers. When the loading screen is removed, ShowAnim reveals the car and later activates
 * the dialog, which calls StartGame through the static Instance set in Awake. GameOver ends the
 * tool phase and shows the finish button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CleanCarPageManager : GamePageManager
{
    public static CleanCarPageManager Instance;
    public CleanCarViewController viewController;
    public CleanCarUIController uiController;
    public CleanCarDialogController dialogController;

    void Awake() {
        // Instance must be set before the dialog's Start reaches StartGame; it holds whichever
        // manager ran Awake last.
        Instance = this;
    }

    public override void StartPreLoad() {
        List<Asset> assets = new List<Asset>();
        string url = "car/wheel_dust.png";
        assets.Add(CreateAsset(url));
        url = "car/wheel_1.png";
        assets.Add(CreateAsset(url));
        // The selected car number is joined into each path, so selectCar 2 gives
        // car/car2_body.png.
        url = "car/car" + GameManager.Instance.selectCar + "_body.png";
        // Only the body texture is requested as readable; every other asset keeps the default of
        // false.
        assets.Add(CreateAsset(url, readable:true));
        url = "car/car" + GameManager.Instance.selectCar + "_dust.png";
        assets.Add(CreateAsset(url));
        url = "car/car" + GameManager.Instance.selectCar + "_highlight.png";
        assets.Add(CreateAsset(url));
        url = "car/car" + GameManager.Instance.selectCar + "_mask.png";
        assets.Add(CreateAsset(url));
        url = "car/car" + GameManager.Instance.selectCar + "_water.png";
        assets.Add(CreateAsset(url));
        url = "car/car" + GameManager.Instance.selectCar + "_win.png";
        assets.Add(CreateAsset(url));
        AddPreloadAssets(assets);
        base.StartPreLoad();
    }

    Asset CreateAsset(string url, AssetType type = AssetType.Sprite, bool readable = false) {
        Asset asset = new Asset()
        {
            path = url,
            pivot = Vector2.one * 0.5f,
            type = type,
            meshType = SpriteMeshType.FullRect,
            readable = readable
        };

        return asset;
    }

    protected override void Init()
    {
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_core_carwash", false);
        StartCoroutine(ShowAnim());
    }

    IEnumerator ShowAnim() {
        yield return new WaitForSeconds(0.2f);
        viewController.ShowCar();
        // The dialog becomes active only after these 3.5 seconds, so its Start, and the StartGame
        // call at its end, cannot run any earlier.
        yield return new WaitForSeconds(3.5f);
        dialogController.gameObject.SetActive(true);
    }

    public void StartGame() {
        uiController.ShowAnim();
        uiController.ShowBottomBar();
    }

    public void GameOver() {
        AudioManager.Instance.PlaySoundEffect("InGame/washing_shop/1 - Looks like your car now is as good as new", 1f, 0f);
        uiController.ToolOver();
        uiController.ShowFinishButton();
        uiController.RemoveBottomBar();
    }

    protected override void OnUnlockAds()
    {
        
    }
}
