/*
 * Checks the unlock rules kept by UnlockManager and their effect on side icons and the racing best
 * score. Icon() builds a ToolIconButton with id t1, a Button and a hidden Lock child; each test
 * then arranges PlayerPrefs and asserts the button's interactable state and whether the Lock child
 * exists. The video flow needs the rewarded ad made ready before the alert's Yes is pressed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UnlockTests : GameTest
{
    /// <summary>
    /// Shorthand for the UnlockManager singleton.
    /// </summary>
    UnlockManager U { get { return UnlockManager.instance; } }

    ToolIconButton Icon(ToolIconButton.LockType type)
    {
        return Build<ToolIconButton>("Icon", Stage(), i =>
        {
            i.id = "t1";
            i.lockType = type;
            i.gameObject.AddComponent<Button>();
            Child(i.transform, "Lock").SetActive(false);
        });
    }

    [Fact]
    public void FullVersionImpliesAllContentButNotTheReverse()
    {
        // All content alone unlocks any video id but not the full version. After clearing the
        // prefs, the full version alone also reports all content.
        U.SaveUnlockAllContent();
        Assert.True(U.GetVideoUnlockStatusById("x"));
        Assert.False(U.GetUnlockFullVersion());
        PlayerPrefs.DeleteAll();
        U.SaveUnlockFullVersion();
        Assert.True(U.GetUnlockAllContent());
        Assert.True(U.GetVideoUnlockStatusById("x"));
    }

    [Theory]
    [InlineData(0, true)]
    [InlineData(23.9, true)]
    [InlineData(24.1, false)]
    public void VideoUnlockHoldsFor24Hours(double hoursAgo, bool unlocked)
    {
        U.SaveUnlockById("x");
        Assert.False(U.GetVideoUnlockStatusById("y"));
        // The video unlock time is stored under New_<id> as a tick string; the test rewrites it.
        // For example, 24.1 hours ago falls outside the 24-hour window, while 23.9 hours ago is
        // still inside it.
        PlayerPrefs.SetString("New_x", (DateTime.Now.Ticks - (long)(hoursAgo * TimeSpan.TicksPerHour)).ToString());
        Assert.Equal(unlocked, U.GetVideoUnlockStatusById("x"));
    }

    [Fact]
    public void VideoSideIconUnlocksByRewardedVideo()
    {
        CommonPrefabs();
        ToolIconButton icon = Icon(ToolIconButton.LockType.Video);
        Run(0.1f);
        Assert.False(icon.GetComponent<Button>().interactable);
        Assert.True(icon.transform.Find("Lock").gameObject.activeSelf);
        // Tapping a locked video icon opens a VideoAlert under the Canvas. Once the ad is ready,
        // Yes enables the button, removes the Lock child and records the icon as unlocked.
        icon.OnPointerClick(new PointerEventData(null));
        Run(0.5f);
        PluginManager.Instance.MakeRewardAdReady();
        GameObject.FindGameObjectWithTag("Canvas").GetComponentInChildren<VideoAlert>().OnClickYes();
        Run(1.5f);
        Assert.True(icon.GetComponent<Button>().interactable);
        Assert.Null(icon.transform.Find("Lock"));
        Assert.True(U.GetSideIconUnlockStatus(icon));
    }

    [Theory]
    [InlineData(ToolIconButton.LockType.Video, "New_t1", true)]
    [InlineData(ToolIconButton.LockType.Purchase, "New_t1", false)]
    [InlineData(ToolIconButton.LockType.Purchase, "content", true)]
    public void SideIconStartsUnlockedByItsOwnKindAndALockedOneOpensItsPopUp(ToolIconButton.LockType type, string pref, bool unlocked)
    {
        CommonPrefabs();
        // The content pref is an int flag, while New_t1 holds a tick time of now. A Video icon is
        // unlocked by New_t1, a Purchase icon is not, and a Purchase icon is unlocked by content.
        if (pref == "content")
            PlayerPrefs.SetInt(pref, 1);
        else
            PlayerPrefs.SetString(pref, DateTime.Now.Ticks.ToString());
        ToolIconButton icon = Icon(type);
        Run(0.1f);
        Assert.Equal(unlocked, icon.GetComponent<Button>().interactable);
        Assert.Equal(!unlocked, icon.transform.Find("Lock") != null);
        icon.OnPointerClick(null);
        // A locked click adds IapPopUp(Clone) as the icon's next sibling; an unlocked click adds
        // nothing.
        Assert.Equal(unlocked ? null : "IapPopUp(Clone)", icon.transform.parent.childCount > 1 ? icon.transform.parent.GetChild(1).name : null);
    }

    [Fact]
    public void BestRacingScoreSavesOnlyAHigherScore()
    {
        // Only a strictly higher score is saved: a tie at 120 and a lower 90 return false and keep
        // 120, while 121 replaces it.
        Assert.True(GameManager.Instance.SaveRacingScore(120));
        Assert.False(GameManager.Instance.SaveRacingScore(120));
        Assert.False(GameManager.Instance.SaveRacingScore(90));
        Assert.Equal(120, PlayerPrefs.GetInt("Racing_score"));
        Assert.True(GameManager.Instance.SaveRacingScore(121));
        Assert.Equal(121, PlayerPrefs.GetInt("Racing_score"));
    }
}
