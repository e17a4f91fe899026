/*
 * Tests the launch scene: which store ids it hands to UnlockManager for each platform, and the
 * wait before the home scene loads. Launch registers the Loading2 prefab, hooks sceneLoaded so
 * that m_homeLoaded records a HomePage load, and builds LaunchManager with one id pair per store.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests : GameTest
{
    bool m_homeLoaded;

    LaunchManager Launch()
    {
        Prefab<Loading>("Loading2");
        SceneManager.sceneLoaded += (Scene s, LoadSceneMode m) => m_homeLoaded |= s.name == "HomePage";
        return Build<LaunchManager>("Launch", null, l =>
        {
            // The iOS full id is padded with spaces, and the test expects it to be stored trimmed
            // as "ios.full".
            l.ios_full_version = " ios.full ";
            l.ios_all_content = "ios.content";
            l.gp_full_version = "gp.full";
            l.gp_all_content = "gp.content";
            l.amazon_full_version = "amazon.full";
            l.amazon_all_content = "amazon.content";
            l.animtor = l.gameObject.AddComponent<Animator>();
        });
    }

    [Fact]
    public void LaunchWaitsForTheNetworkCheckThenLoadsHome()
    {
        // A stored audio value of 0 must leave the volume at 0 after launch.
        PlayerPrefs.SetInt("audio", 0);
        Launch();
        Run(0.1f);
        Assert.Equal("ios.full", UnlockManager.full_version);
        Assert.Equal("ios.content", UnlockManager.all_content);
        // The studio module is set between 4.4 and 4.6 s. Loading then targets HomePage, and the
        // scene has loaded by 5.1 s.
        Run(4.3f);
        Assert.NotEqual("dailycare1.0_studio", ModuleManager.Instance.currentModule);
        Run(0.2f);
        Assert.Equal("dailycare1.0_studio", ModuleManager.Instance.currentModule);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal("HomePage", Loading.current.nextScene);
        Run(0.5f);
        Assert.True(m_homeLoaded);
    }

    [Theory]
    [InlineData(32, "gp.full", "gp.content")]
    [InlineData(7, "amazon.full", "amazon.content")]
    public void AndroidTakesTheStoreIdsOfItsPlatformCode(int code, string full, string content)
    {
        // Platform code 32 selects the gp ids and 7 selects the amazon ids.
        Application.platform = RuntimePlatform.Android;
        AndroidHelper.platformCode = code;
        Launch();
        Run(0.1f);
        Assert.Equal(full, UnlockManager.full_version);
        Assert.Equal(content, UnlockManager.all_content);
    }
}
