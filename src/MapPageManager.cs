/*
 * Provides the map page hooks for GamePageManager. Init destroys any car that GameManager kept
 * from an earlier scene. The loading-removed hook enters a module and starts the view's intro, and
 * the ad unlock hook forwards to the view so it can remove the lock layers.
 */
using UnityEngine;
/// <summary>
/// Map page manager.
/// </summary>
public class MapPageManager : GamePageManager
{
    public MapViewController viewController;

    protected override void Init()
    {
        if (GameManager.Instance.savedCar)
        {
            DestroyImmediate(GameManager.Instance.savedCar);
            GameManager.Instance.savedCar = null;
        }
    }

    protected override void OnLoadingRemoved()
    {
        // The flag is true for every previous scene other than HomePage.
        ModuleManager.Instance.EnterModule("dailycare1.0_characterselect", !Loading.prevSceneName.Equals("HomePage"));
        viewController.StartCoroutine(viewController.ShowAnim());
    }

    protected override void OnUnlockAds()
    {
        viewController.OnUnlockAds();
    }
}
