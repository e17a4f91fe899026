/*
 * Tests the top-right corner menu: its pop-in, opening and closing the button list, the sound
 * toggle, pop-ups, Home and Reset. Menu sets the audio preference to 0 and builds the TopRight
 * prefab on the staged canvas. It adds a Toggle to the audio button, places the list button at
 * (50, -60) and gives it two distinct 1×1 sprites for open and close. It then runs 3 by default so
 * the pop-in is over. The canvas is kept in m_canvas for the pop-up test. Each test calls
 * OnClickButton with a button's name and checks scales, positions, sprites, preferences and the
 * next scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CornerMenuTests : GameTest
{
    Transform m_canvas;

    TopRightButtonController Menu(bool wait = true)
    {
        // Written before the build, so the sound toggle starts off, as the sound test asserts.
        PlayerPrefs.SetInt("audio", 0);
        m_canvas = Stage();
        CommonPrefabs();
        TopRightButtonController menu = Build<TopRightButtonController>("TopRight", m_canvas, m =>
        {
            m.btnAudio.gameObject.AddComponent<Toggle>();
            m.btnList.rectTransform.anchoredPosition = new Vector2(50, -60);
            // Separate sprites let Assert.Same tell the open icon from the close one.
            m.btnOpenSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            m.btnCloseSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        });
        // Passing false lets the pop-in test watch the animation from its start.
        if (wait)
            Run(3f);
        return menu;
    }

    [Fact]
    public void ButtonsPopInThenTheListCloses()
    {
        TopRightButtonController m = Menu(false);
        // At 0.9 the list button has not grown yet. At 2.9 the shop button is at scale 0.35 and
        // More Games at 1, Audio and Home are hidden, Rate Us sits at the list button's position
        // and More Games at y -164.
        Run(0.9f);
        Assert.Equal(0f, m.btnList.transform.localScale.x);
        Run(2f);
        Assert.Equal(0.35f, m.btnShop.transform.localScale.x, 3);
        Assert.Equal(1f, m.btnMoregame.transform.localScale.x, 3);
        Assert.False(m.btnAudio.gameObject.activeSelf);
        Assert.False(m.btnHome.gameObject.activeSelf);
        Assert.Equal(new Vector2(50, -60), m.btnRateus.rectTransform.anchoredPosition);
        Assert.Equal(-164f, m.btnMoregame.rectTransform.anchoredPosition.y, 3);
        Assert.Same(m.btnOpenSprite, m.btnList.sprite);
    }

    [Fact]
    public void ListOpensIgnoresTapsWhileMovingAndCloses()
    {
        TopRightButtonController m = Menu();
        // The second tap lands while the list is moving and is ignored. Had it counted, the list
        // button would show the open sprite again.
        m.OnClickButton("ButtonList");
        m.OnClickButton("ButtonList");
        Assert.Same(m.btnCloseSprite, m.btnList.sprite);
        Run(0.5f);
        Assert.True(m.btnHome.gameObject.activeSelf);
        // With the list open after 0.5, Audio sits at y -264, still at scale 0.35.
        Assert.Equal(-264f, m.btnAudio.rectTransform.anchoredPosition.y, 3);
        Assert.Equal(0.35f, m.btnAudio.transform.localScale.x, 3);
        // Closing hides Home again and restores the open sprite.
        m.OnClickButton("ButtonList");
        Run(0.5f);
        Assert.False(m.btnHome.gameObject.activeSelf);
        Assert.Same(m.btnOpenSprite, m.btnList.sprite);
    }

    [Fact]
    public void SoundToggleWritesAudioAndVolume()
    {
        TopRightButtonController m = Menu();
        m.OnClickButton("ButtonList");
        Run(0.5f);
        Toggle toggle = m.btnAudio.GetComponent<Toggle>();
        // An audio preference of 0 shows as an unticked toggle with an opaque image. Each click
        // flips the preference, AudioListener.volume and the image alpha together.
        Assert.False(toggle.isOn);
        Assert.Equal(1f, toggle.GetComponent<Image>().color.a);
        toggle.OnPointerClick(null);
        Assert.Equal(1, PlayerPrefs.GetInt("audio"));
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(0f, toggle.GetComponent<Image>().color.a);
        toggle.OnPointerClick(null);
        Assert.Equal(0, PlayerPrefs.GetInt("audio"));
        Assert.Equal(0f, AudioListener.volume);
    }

    [Theory]
    [InlineData("ButtonRateus", "RateUsPopUp")]
    [InlineData("ButtonIAP", "IapPopUp")]
    public void PopUpButtonsOpenTheirPopUpOnTheCanvas(string button, string popUp)
    {
        Menu().OnClickButton(button);
        Run(0.1f);
        // The pop-up is the canvas's last child, named after its prefab with Unity's (Clone)
        // suffix.
        Assert.Equal(popUp + "(Clone)", m_canvas.GetChild(m_canvas.childCount - 1).name);
    }

    [Fact]
    public void HomeLoadsTheHomePageKeepingTheGame()
    {
        // Home must leave the chosen car unchanged.
        GameManager.Instance.selectCar = 4;
        Menu().OnClickButton("ButtonHome");
        Assert.Equal("HomePage", Loading.current.nextScene);
        Assert.Equal(4, GameManager.Instance.selectCar);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ResetClearsTheGameOnlyOnYes(bool yes)
    {
        // Seeded state for Reset: a saved car object, car 3 and a racing score.
        GameObject car = new GameObject("car");
        GameManager.Instance.savedCar = car;
        GameManager.Instance.selectCar = 3;
        PlayerPrefs.SetInt("Racing_score", 120);
        Menu().OnClickButton("ButtonReset");
        Run(0.6f);
        if (yes)
            ConfirmPopUpController.instance.OnClickYES();
        else
            ConfirmPopUpController.instance.OnClickNO();
        Run(0.4f);
        // Yes resets the car to 1, deletes Racing_score, destroys the saved car and loads
        // HomePage. No keeps all three and leaves Loading.current unset; the ternary then yields
        // null instead of reading a field of it.
        Assert.Equal(yes ? 1 : 3, GameManager.Instance.selectCar);
        Assert.Equal(!yes, PlayerPrefs.HasKey("Racing_score"));
        // Casting a Unity object to bool gives false once it is destroyed.
        Assert.Equal(!yes, (bool)car);
        Assert.Equal(yes ? "HomePage" : null, Loading.current ? Loading.current.nextScene : null);
    }
}
