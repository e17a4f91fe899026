/*
 * Tests the home page: the timing of the intro, the saved sound setting, the quit prompt on
 * Escape, the play button and the logo tap. Home builds the stage, the common prefabs and the
 * page. Its build step runs before the page is activated, so Awake already sees the disabled car
 * Animator, the Toggle on the sound button and the logo at y 300. Each test then drives the engine
 * clock with Run and checks the state at set times.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
    HomePageManager Home()
    {
        Transform canvas = Stage();
        CommonPrefabs();
        return Build<HomePageManager>("HomePage", canvas, p =>
        {
            p.car = p.gameObject.AddComponent<Animator>();
            p.car.enabled = false;
            p.uiController.btnSound.gameObject.AddComponent<Toggle>();
            p.uiController.logo.anchoredPosition = new Vector2(0, 300);
        });
    }

    [Fact]
    public void IntroShowsCarLogoAndPlayButton()
    {
        HomePageManager page = Home();
        // The preload list names a path that is not registered with Resources, and the asserts
        // below show that the intro still runs.
        page.preLoadTextures = new[] { new BasePageManager.Asset { path = "Missing", folder = BasePageManager.AssetPath.Resources } };
        Run(0.1f);
        Assert.False(page.car.enabled);
        // At 0.1 s the logo has moved down from 300 to 147 and the car animator is still off. By 1
        // s the car is enabled and the home module is current.
        Assert.Equal(147f, page.uiController.logo.anchoredPosition.y);
        Run(0.9f);
        Assert.True(page.car.enabled);
        Assert.Equal("dailycare1.0_home", ModuleManager.Instance.currentModule);
        Run(3f);
        // About 4 s in, the logo has risen back to between 300 and 310 and the play button is at
        // full scale.
        Assert.InRange(page.uiController.logo.anchoredPosition.y, 300f, 310f);
        Assert.Equal(1f, page.uiController.btnPlay.localScale.x, 3);
    }

    [Fact]
    public void SoundToggleIsSavedInvertedAndSetsTheVolume()
    {
        // A stored 0 shows as a toggle that is on. The first click stores 1 and sets the volume to
        // 1, and the second click stores 0 and sets the volume to 0.
        PlayerPrefs.SetInt("audio", 0);
        Toggle toggle = Home().uiController.btnSound.GetComponent<Toggle>();
        Run(0.1f);
        Assert.True(toggle.isOn);
        toggle.OnPointerClick(null);
        Assert.Equal(1, PlayerPrefs.GetInt("audio"));
        Assert.Equal(1f, AudioListener.volume);
        toggle.OnPointerClick(null);
        // The default of 1 makes this check fail if the key were deleted rather than written as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0f, AudioListener.volume);
    }

    [Fact]
    public void EscapeAsksOnceAndYesQuits()
    {
        Home();
        Run(0.1f);
        Input.SetKeyDown(KeyCode.Escape);
        Run(0.1f);
        ConfirmPopUpController popUp = ConfirmPopUpController.instance;
        Assert.NotNull(popUp);
        // A second Escape while the prompt is open must not create a second prompt.
        Input.SetKeyDown(KeyCode.Escape);
        Run(0.1f);
        Assert.Single(Object.FindObjectsOfType<ConfirmPopUpController>());
        popUp.OnClickYES();
        // The quit is logged to the console between 0.2 and 0.5 s after Yes, and the prompt clears
        // its static instance.
        Assert.DoesNotContain("Application.Quit", Console(() => Run(0.2f)));
        Assert.Contains("Application.Quit", Console(() => Run(0.3f)));
        Assert.Null(ConfirmPopUpController.instance);
    }

    [Fact]
    public void PlayButtonLoadsTheMap()
    {
        CommonPrefabs();
        HomePagePlayButtonController play = Build<HomePagePlayButtonController>("btnPlay", Stage(), b =>
        {
            b.gameObject.AddComponent<Button>();
            Child(b.transform, "ButtonPlay");
        });
        // One click makes the button non-interactable and starts a Loading toward MapPage with a
        // 1.6 s delay.
        play.OnPointerClick(null);
        Assert.False(play.GetComponent<Button>().interactable);
        Assert.Equal("MapPage", Loading.current.nextScene);
        Assert.Equal(1.6f, Loading.current.delay);
    }

    [Fact]
    public void LogoTapSquashesAroundItsScaleAndPlaysClick()
    {
        LogoController logo = Build<LogoController>("logo", Stage(), l =>
        {
            // The squash is taken around the logo's own 0.8 scale. At 0.2 s it is 0.87 wide and
            // 0.73 high, and by 0.7 s the height is back at 0.8.
            l.transform.localScale = Vector3.one * 0.8f;
            Child(l.transform, "anim", typeof(Animator));
        });
        Run(0.1f);
        logo.OnPointerClick(null);
        Assert.True(logo.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Click"));
        Run(0.2f);
        Assert.Equal(0.87f, logo.transform.localScale.x, 2);
        Assert.Equal(0.73f, logo.transform.localScale.y, 2);
        Run(0.5f);
        Assert.Equal(0.8f, logo.transform.localScale.y, 3);
    }
}
