/*
 * Tests the car-select map: paging with the arrows, starting the wash page with the centred car,
 * and unlocking locked cars by rewarded video, by a saved unlock or by the unlock-content event.
 * Map builds nine cars 400 apart in the page view's content, gives cars 2 and 7 a LockLayer with a
 * CarSelectLock, and plays the 2.5 s intro. m_canvas and m_view hold what the tests inspect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MapTests : GameTest
{
    Transform m_canvas;
    MapViewController m_view;

    CenterView Pages { get { return m_view.pageView; } }

    /// <summary>
    /// Car numbers start at 1, so car n is child n - 1 of the content.
    /// </summary>
    Transform Car(int n) { return Pages.content.GetChild(n - 1); }

    /// <summary>Cars 2 and 7 are locked; the intro is played through.</summary>
    void Map()
    {
        Loading.prevSceneName = "HomePage";
        m_canvas = Stage();
        CommonPrefabs();
        m_view = Build<MapPageManager>("MapPage", m_canvas, p =>
        {
            MapViewController v = p.viewController;
            v.gameObject.AddComponent<GraphicRaycaster>();
            Child(v.title, "Anim", typeof(Animator));
            v.title.gameObject.AddComponent<BoxCollider2D>().enabled = false;
            v.left.gameObject.AddComponent<Button>();
            v.right.gameObject.AddComponent<Button>();
            // Page changes reach OnpageViewChange, which is what enables and disables the arrows.
            v.pageView.gameObject.AddComponent<CenterViewController>().centerView = v.pageView;
            v.pageView.onPageChange.AddListener(v.OnpageViewChange);
            for (int i = 1; i <= 9; i++)
            {
                GameObject car = Child(v.pageView.content, "Car" + i, typeof(Button));
                car.transform.localPosition = new Vector3(i * 400, 0, 0);
                if (i == 2 || i == 7)
                {
                    car.GetComponent<Button>().interactable = false;
                    GameObject l = Child(car.transform, "LockLayer", typeof(Image));
                    l.AddComponent<CarSelectLock>().id = "car" + i;
                    Child(l.transform, "Icon");
                }
            }
        }).viewController;
        Run(2.5f);
    }

    [Fact]
    public void ArrowsPageAndStartLoadsTheWashPageWithThatCar()
    {
        Map();
        Assert.True(m_view.title.GetComponent<Collider2D>().enabled);
        Assert.False(m_view.left.GetComponent<Button>().interactable);
        Assert.True(m_view.right.GetComponent<Button>().interactable);
        // Nine NextPage calls from page 0 stop at the last of the nine cars, which turns the right
        // arrow off. Six PrevPage calls from there land on car 3.
        for (int i = 0; i < 9; i++)
            Pages.NextPage();
        Assert.False(m_view.right.GetComponent<Button>().interactable);
        Assert.True(m_view.left.GetComponent<Button>().interactable);
        for (int i = 0; i < 6; i++)
            Pages.PrevPage();
        Run(0.5f);
        // After 0.5 s of scrolling, car 3 sits at world x 0, and Start picks car 3 and loads
        // CleanCarPage.
        Assert.Equal(0f, Car(3).position.x, 2);
        m_view.OnStart();
        Assert.Equal(3, GameManager.Instance.selectCar);
        Assert.Equal("CleanCarPage", Loading.current.nextScene);
    }

    [Fact]
    public void RewardedVideoUnlocksALockedCarForADay()
    {
        Map();
        // Car 2 is locked, so Start leaves selectCar at 1 and opens a VideoAlert instead.
        Pages.NextPage();
        m_view.OnStart();
        Run(0.5f);
        Assert.Equal(1, GameManager.Instance.selectCar);
        VideoAlert alert = m_canvas.GetComponentInChildren<VideoAlert>();
        // With the ad ready, Yes closes the alert within 1.5 s. It removes car 2's lock layer,
        // makes its button interactable and saves the unlock, while car 7 stays locked.
        PluginManager.Instance.MakeRewardAdReady();
        alert.OnClickYes();
        Run(1.5f);
        Assert.False(alert);
        Assert.Null(Car(2).Find("LockLayer"));
        Assert.True(Car(2).GetComponent<Button>().interactable);
        Assert.True(UnlockManager.instance.GetVideoUnlockStatusById("car2"));
        Assert.NotNull(Car(7).Find("LockLayer"));
    }

    [Theory]
    [InlineData(1, false, true)]
    [InlineData(1, true, false)]
    [InlineData(0, false, false)]
    public void LockTapOpensTheAlertOnlyOnTheCenteredCarWithoutDrag(int page, bool dragging, bool opens)
    {
        Map();
        Pages.GotoPage(page, false);
        Car(2).GetComponentInChildren<CarSelectLock>().OnPointerClick(new PointerEventData(null) { dragging = dragging });
        Run(0.1f);
        Assert.Equal(opens, m_canvas.GetComponentInChildren<VideoAlert>() != null);
    }

    [Fact]
    public void CarUnlockedByVideoEarlierLoadsUnlocked()
    {
        // The unlock is saved before the page is built, so the page must read it when it loads.
        UnlockManager.instance.SaveUnlockById("car7");
        Map();
        Assert.Null(Car(7).Find("LockLayer"));
        Assert.True(Car(7).GetComponent<Button>().interactable);
        Assert.NotNull(Car(2).Find("LockLayer"));
    }

    [Fact]
    public void UnlockContentEventRemovesEveryLock()
    {
        Map();
        // The event clears every lock within 0.1 s, including on cars that never had one.
        Messenger.DispatchEvent("event_unlock_content");
        Run(0.1f);
        for (int i = 1; i <= 9; i++)
            Assert.Null(Car(i).Find("LockLayer"));
    }
}
