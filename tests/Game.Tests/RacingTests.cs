/*
 * Tests the racing mini-game: the countdown, lane changes, obstacles spawning and being removed,
 * the camera and road following the car, the crash, the best score, the replays and the pause.
 * Scene registers the car, pause and obstacle prefabs, builds the page with the game-over prefab,
 * three countdown lights and the score text, and adds the following camera and the scrolling road.
 * Go and Drive steer through m_lane, which only counts the Left and Right calls made here; it
 * starts at 1, the middle of lanes 0 to 2.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RacingTests : GameTest
{
    RacingPageManager m_page;
    RacingCarController m_car;
    int m_lane = 1;

    /// <summary>
    /// FinishPop adds what Wire does not create: the score Text, the badge Image, the two Buttons
    /// and the "Ad" child of the free button. It is used both for the registered prefab and for a
    /// pop-up built on its own.
    /// </summary>
    static void FinishPop(RacingGameOverPop p)
    {
        Child(p.text, "Text", typeof(Text));
        p.newRecord.gameObject.AddComponent<Image>();
        p.btnFree.gameObject.AddComponent<Button>();
        Child(p.btnFree, "Ad");
        p.btnRepair.gameObject.AddComponent<Button>();
    }

    void Scene()
    {
        Transform canvas = Stage();
        GameManager.Instance.selectCar = 3;
        // selectCar 3 makes the page load Racing/car3, which has a speed of 3.
        Prefab<CarEntity>("Racing/car3", e => e.moveSpeed = 3);
        Prefab<Transform>("PausePopUp", t => Child(t, "Resume", typeof(Button)));
        Transform obstacle = Prefab<RacingObstacle>("Obstacle", o =>
        {
            o.items = new[] { Child(o.transform, "Cone", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() };
            o.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        }).transform;
        m_page = Build<RacingPageManager>("RacingPage", canvas, p =>
        {
            RacingUIController ui = p.uiController;
            FinishPop(ui.overPopPrefab);
            Resources.Register("GameOverPop", ui.overPopPrefab.gameObject);
            Transform content = Child(ui.lightBar, "Content").transform;
            for (int i = 0; i < 3; i++)
                Child(content, "Light", typeof(Image));
            Child(ui.scoreBar, "Score", typeof(Text));
            p.gameController.obstaclePrefabs = new[] { obstacle };
            p.gameController.carController.gameObject.AddComponent<Rigidbody2D>();
            p.gameController.carController.gameObject.AddComponent<BoxCollider2D>();
            p.dialogController.mm.gameObject.AddComponent<Animator>();
            p.dialogController.gameObject.SetActive(false);
            p.mask.gameObject.SetActive(false);
        });
        m_car = m_page.gameController.carController;
        // The camera starts 2 above the car and the road 3 above it, and the asserts below check
        // that both offsets hold while the car moves.
        Camera.main.transform.position = new Vector3(0, 2, -10);
        Camera.main.gameObject.AddComponent<RacingCameraFollow>().car = m_car.transform;
        Build<RacingRoadUVScroll>("Road", null, r =>
        {
            r.gameObject.AddComponent<MeshRenderer>();
            r.transform.position = new Vector3(0, 3, 0);
            r.car = m_car.transform;
        });
    }

    void Go(int lane)
    {
        for (; m_lane > lane; m_lane--)
            m_car.Left();
        for (; m_lane < lane; m_lane++)
            m_car.Right();
    }

    /// <summary>
    /// Drives as a player would: dodging steers out of the lane of the next obstacle, otherwise into it.
    /// </summary>
    void Drive(float seconds, bool dodge)
    {
        for (float t = 0; t < seconds && m_page.gameController.isRunning; t += 0.05f)
        {
            float y = m_car.transform.position.y;
            Transform next = Object.FindObjectsOfType<RacingObstacle>().Select(o => o.transform)
                .Where(o => o.position.y > y + (dodge ? -1.2f : 1.2f)).OrderBy(o => o.position.y).FirstOrDefault();
            if (next)
            {
                // The lane comes from x / 1.65 rounded, plus 1: x -1.65 gives lane 0, x 0 gives
                // lane 1 and x 1.65 gives lane 2.
                int lane = Mathf.RoundToInt(next.position.x / 1.65f) + 1;
                if (!dodge)
                    Go(lane);
                else if (lane == m_lane && next.position.y - y < 3)
                    Go(m_lane > 0 ? m_lane - 1 : 1);
            }
            Run(0.05f);
        }
    }

    [Fact]
    public void RaceDodgeCrashBestScoreReplayPauseAndResume()
    {
        // With "content" set, the free button's "Ad" child is removed, as checked later;
        // GameOverSavesOnlyANewBest leaves it unset and keeps the child.
        PlayerPrefs.SetInt("content", 1);
        Scene();
        RacingGameController game = m_page.gameController;
        RacingUIController ui = m_page.uiController;
        Transform car = m_car.transform;
        Assert.False(m_page.dialogController.gameObject.activeSelf);
        // The dialog is destroyed within 11 s, but the race only starts between 11 and 12 s.
        Run(11f);
        Assert.False(m_page.dialogController);
        Assert.False(game.isRunning);
        Run(1f);
        Assert.True(game.isRunning);

        float d = m_car.moveDistance;
        // Go(0) turns left once. The extra Left at lane 0 and the extra Right at lane 2 must not
        // leave the road, so x stays at ±1.65.
        Go(0);
        m_car.Left();
        Run(0.6f);
        Assert.Equal(-1.65f, car.position.x, 0.03f);
        Go(2);
        m_car.Right();
        Run(0.8f);
        Assert.Equal(1.65f, car.position.x, 0.03f);
        // At speed 3 over 1.4 s the car covers about 3 × 1.4 = 4.2.
        Assert.InRange(m_car.moveDistance - d, 4.1f, 4.5f);

        // The lowest obstacle is picked now so the test can later check that it was destroyed once
        // the car passed it.
        Transform first = Object.FindObjectsOfType<RacingObstacle>().OrderBy(o => o.transform.position.y).First().transform;
        Drive(4f, true);
        Assert.True(game.isRunning);
        Assert.False(first);
        var obstacles = Object.FindObjectsOfType<RacingObstacle>();
        // Three obstacles remain ahead, and none is more than 5 below the car.
        Assert.Equal(3, obstacles.Length);
        Assert.All(obstacles, o => Assert.True(o.transform.position.y > car.position.y - 5));
        Assert.Equal(0f, Camera.main.transform.position.x);
        Assert.Equal(car.position.y + 2, Camera.main.transform.position.y, 0.001f);
        Transform road = GameObject.Find("Road").transform;
        Assert.Equal(car.position.y + 3, road.position.y, 0.001f);
        // The road texture scrolls by 0.085 per unit of the car's height, wrapped into 0 to 1.
        Assert.Equal(car.position.y * 0.085f % 1, road.GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex").y, 0.001f);

        // Aiming at obstacles ends the run, and the score shown is the distance rounded down.
        Drive(10f, false);
        Assert.False(game.isRunning);
        int score = Mathf.FloorToInt(m_car.moveDistance);
        RacingGameOverPop pop = ui.GetComponentInChildren<RacingGameOverPop>();
        Assert.Equal("Score: " + score + "m", pop.text.GetComponentInChildren<Text>().text);
        // After 2.5 s the score is stored as the best and the new-record badge is fully opaque.
        Run(2.5f);
        Assert.Equal(score, PlayerPrefs.GetInt("Racing_score"));
        Assert.Equal(1f, pop.newRecord.GetComponent<Image>().color.a, 0.01f);
        Assert.Equal(0, pop.btnFree.childCount);

        pop.OnFreeClick();
        // Free then Repair closes the pop-up without loading a scene. Distance and x are reset,
        // and the countdown lights come back: 3.5 s later the game is still stopped, and 1 s after
        // that it runs.
        pop.OnRepairClick();
        Run(2.5f);
        Assert.False(pop);
        Assert.Empty(Object.FindObjectsOfType<Loading>());
        Assert.Equal(0f, m_car.moveDistance);
        Assert.Equal(0f, car.position.x);
        Assert.True(ui.lightBar.gameObject.activeSelf);
        Run(3.5f);
        Assert.False(game.isRunning);
        Run(1f);
        Assert.True(game.isRunning);

        Messenger.DispatchEvent("event_popup");
        // Two pop-up events must pause the game with only one PausePopUp, and the distance stays
        // frozen while paused.
        Messenger.DispatchEvent("event_popup");
        Assert.False(game.isRunning);
        Transform[] pauses = ui.GetComponentsInChildren<Transform>().Where(t => t.name == "PausePopUp(Clone)").ToArray();
        Assert.Single(pauses);
        d = m_car.moveDistance;
        Run(1f);
        Assert.Equal(d, m_car.moveDistance);
        // Resume destroys the pause pop-up and restarts the countdown, so the race runs again
        // within 5 s.
        pauses[0].GetComponentInChildren<Button>().onClick.Invoke();
        Run(1f);
        Assert.False(pauses[0]);
        Assert.True(ui.lightBar.gameObject.activeSelf);
        Run(4f);
        Assert.True(game.isRunning);
        Assert.True(m_car.moveDistance > d);
    }

    [Theory]
    [InlineData(41, 1f)]
    [InlineData(42, 0f)]
    public void GameOverSavesOnlyANewBest(int best, float badge)
    {
        PlayerPrefs.SetInt("Racing_score", best);
        RacingGameOverPop pop = Build<RacingGameOverPop>("GameOverPop", null, FinishPop);
        pop.Show(42);
        Run(2.5f);
        Assert.Equal("Score: 42m", pop.text.GetComponentInChildren<Text>().text);
        Assert.Equal(42, PlayerPrefs.GetInt("Racing_score"));
        Assert.Equal(badge, pop.newRecord.GetComponent<Image>().color.a, 0.01f);
        Assert.Equal(1, pop.btnFree.childCount);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LockedFreeReplayNeedsARewardedAd(bool adReady)
    {
        Scene();
        Run(1f);
        // After a game over, Free with a ready ad closes the pop-up and shows the mask. Without
        // one, the pop-up stays and the mask stays hidden.
        m_page.uiController.GameOver();
        Run(2.5f);
        RacingGameOverPop pop = m_page.uiController.GetComponentInChildren<RacingGameOverPop>();
        if (adReady)
            PluginManager.Instance.MakeRewardAdReady();
        pop.OnFreeClick();
        Run(1.5f);
        Assert.Equal(!adReady, (bool)pop);
        Assert.Equal(adReady, m_page.mask.gameObject.activeSelf);
    }
}
