/*
 * Drives the repair page's lifecycle on top of GamePageManager. StartPreLoad queues shared repair
 * images plus per-car images whose names include GameManager.Instance.selectCar. Init sets the
 * praise sound list and initialises the view and UI controllers. Once the loading screen is
 * removed, it enters the module and activates the intro dialog, which later calls StartGame to
 * reveal the UI in two timed steps. GameOver ends the session: it plays a closing voice line,
 * marks the last tool done, shows the finish button and slides the bottom bar away.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RepairPageManager : GamePageManager 
{
    /// <summary>
    /// Set in Awake so the dialog and other scripts can reach the page without a reference; it
    /// holds the most recently awakened instance.
    /// </summary>
    public static RepairPageManager Instance;

    public RepairViewController viewController;
    public RepairUIController uiController;
    public RepairPageDialogController dialogController;

    void Awake()
    {
        Instance = this;
    }

    public override void StartPreLoad()
    {
        List<Asset> assets = new List<Asset>();
        assets.Add(CreateAsset("repair/back.png"));
        assets.Add(CreateAsset("repair/engine.png"));
        assets.Add(CreateAsset("repair/engine_brok.png"));
        assets.Add(CreateAsset("repair/tai1.png"));
        assets.Add(CreateAsset("repair/tai2.png"));
        assets.Add(CreateAsset("repair/tai3.png"));
        assets.Add(CreateAsset("repair/tai4.png"));
        assets.Add(CreateAsset("repair/screw.png"));

        // With selectCar 2 this gives "repair/repair2_mask.png"; the mask is loaded as a Texture2D
        // rather than a sprite.
        string path = "repair/repair" + GameManager.Instance.selectCar + "_mask.png";
        assets.Add(CreateAsset(path, AssetType.Texture2D));

        path = "repair/repair" + GameManager.Instance.selectCar + "_body.png";
        // The body sprite is the only asset requested as readable.
        assets.Add(CreateAsset(path, AssetType.Sprite, true));

        path = "repair/repair" + GameManager.Instance.selectCar + "_cover.png";
        assets.Add(CreateAsset(path));

        path = "repair/repair" + GameManager.Instance.selectCar + "_coverh.png";
        assets.Add(CreateAsset(path));

        path = "repair/repair" + GameManager.Instance.selectCar + "_dust.png";
        assets.Add(CreateAsset(path));

        path = "repair/repair" + GameManager.Instance.selectCar + "_light_l.png";
        assets.Add(CreateAsset(path));

        path = "repair/repair" + GameManager.Instance.selectCar + "_light_r.png";
        assets.Add(CreateAsset(path));

        path = "repair/repair" + GameManager.Instance.selectCar + "_lightbrok_l.png";
        assets.Add(CreateAsset(path));

        path = "repair/repair" + GameManager.Instance.selectCar + "_lightbrok_r.png";
        assets.Add(CreateAsset(path));

        path = "repair/engine_shift" + GameManager.Instance.selectCar + ".png";
        assets.Add(CreateAsset(path));

        AddPreloadAssets(assets);
        base.StartPreLoad();
    }

    /// <summary>
    /// Defaults give a centred pivot, a full-rect mesh, the Sprite type and no readable copy.
    /// </summary>
    Asset CreateAsset (string url, AssetType type = AssetType.Sprite, bool readable = false)
    {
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
        sounds = new string[] { "Select/Amazing", "Select/Great", "Select/Nice" };
        viewController.Init();
        uiController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_nonecore_carrepair");
        dialogController.gameObject.SetActive(true);
    }

    /// <summary>
    /// The map and camera buttons start 0.2s after StartGame and the bottom bar 0.5s later, 0.7s in
    /// total.
    /// </summary>
    IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(0.2f);
        uiController.ShowAnim();
        yield return new WaitForSeconds(0.5f);
        uiController.ShowBottomBar();
    }

    protected override void OnUnlockAds()
    {
    }

    public void StartGame()
    {
        StartCoroutine(ShowAnim());
    }

    public void GameOver()
    {
        AudioManager.Instance.PlaySoundEffect("InGame/repair_shop/11 - Now it's as good as new");
        uiController.ToolOver();
        uiController.ShowFinishButton();
        uiController.RemoveBottomBar();
    }
}
