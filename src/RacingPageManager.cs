/*
 * Serves as the racing page's entry point: it exposes itself through the static Instance and links
 * the UI, game and dialog controllers. Restart fades a full-screen mask in, resets the game and UI
 * behind it, then fades the mask out and restarts the countdown.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RacingPageManager : GamePageManager
{

    public static RacingPageManager Instance;
    public Image mask;
    public RacingUIController uiController;
    public RacingGameController gameController;

    public RacingDialogController dialogController;

    void Awake()
    {
        Instance = this;

    }

    protected override void Init()
    {
        sounds = new string[]
        {
            "InGame/racing_car/1 - You did a good job",
            "InGame/racing_car/2 - Woops, one more try",
            "InGame/racing_car/3 - Hurry up, racer",
            "InGame/racing_car/4 - Show me all your possibility",
        };
        uiController.Init();

    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_nonecore_carrace", false);
        dialogController.gameObject.SetActive(true);
    }

    public void StartGame()
    {
        uiController.Show();
    }

    protected override void OnUnlockAds()
    {

    }

    public void Restart()
    {
        mask.color = new Color(1, 1, 1, 0);
        mask.gameObject.SetActive(true);
        // Moving the mask to the last sibling draws it above every other sibling UI element.
        mask.transform.SetAsLastSibling();
        mask.DOFade(1, 0.5f).SetDelay(0.5f).OnComplete(() =>
        {
            gameController.Reset();
            uiController.Reset();
            mask.DOFade(0, 0.5f).OnComplete(() =>
            {
                mask.gameObject.SetActive(false);
                // StartGame only shows the UI; the countdown it starts is what sets isRunning
                // again.
                StartGame();
            });
        });
    }
}
