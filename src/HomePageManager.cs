/*
 * Once the loading screen is removed, enters the home module and staggers the intro: car animator,
 * then logo, then play button. Escape opens a quit confirmation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class HomePageManager : GamePageManager
{
    public Animator car;

    public HomePageUIController uiController;

    protected override void Init()
    {
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("dailycare1.0_home", true);
        StartCoroutine(ShowAnim());
    }

    private IEnumerator ShowAnim()
    {
        // The car starts at 0.2 s after loading is removed, the logo at 1.2 s and the play button
        // at 2.2 s.
        yield return new WaitForSeconds(0.2f);
        car.enabled = true;
        yield return new WaitForSeconds(1);
        uiController.ShowLogo();
        yield return new WaitForSeconds(1f);
        uiController.ShowPlayButton();
    }
    protected override void OnUnlockAds()
    {
    }
    void Update()
    {
        // Escape is ignored while loading or while a confirm popup already exists, so only one
        // dialog opens.
        if(Loading.current == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
        {
            var controller = ConfirmPopUpController.CreateAlert();
            controller.Show("Are you sure you want to quit this game?", (bool result) =>
            {
                if (result)
                {
                    PluginManager.Instance.QuitGame();
                }
            });
        }
    }
}
