/*
 * Tests the rate-us, back-to-map, tip and confirm pop-ups. The constructor runs before each test,
 * so every test gets a fresh stage and the common prefabs. Each test checks that a second click
 * after the first answer is ignored, and that the pop-up destroys itself only after a short
 * closing delay.
 */
using UnityEngine;
using Xunit;

public class PopUpTests : GameTest
{
    public PopUpTests()
    {
        Stage();
        CommonPrefabs();
    }

    [Fact]
    public void RateUsAsksTheSdkAndCloseDestroysIt()
    {
        RateUsPopUp rate = Build<RateUsPopUp>("RateUsPopUp", GameObject.Find("/Canvas").transform);
        Run(1f);
        // After 1 s the close button is at 0.3 scale. Rate-us reaches the SDK once, a rate-us
        // after Close is ignored, and the pop-up is destroyed between 0.5 and 0.7 s.
        Assert.Equal(0.3f, rate.btnClose.localScale.x, 3);
        rate.OnClickRateUs();
        Assert.Equal(1, PluginManager.Instance.internalSDk.rateUsCount);
        rate.OnClickClose();
        rate.OnClickRateUs();
        Assert.Equal(1, PluginManager.Instance.internalSDk.rateUsCount);
        Run(0.5f);
        Assert.True(rate);
        Run(0.2f);
        Assert.False(rate);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void BackToMapLoadsTheMapOnlyOnYes(bool yes)
    {
        MapButtonController map = Build<MapButtonController>("btnMap", GameObject.Find("/Canvas").transform);
        map.OnClickButton();
        BackMapAlertPopController alert = Object.FindObjectsOfType<BackMapAlertPopController>()[0];
        Run(0.6f);
        if (yes)
            alert.OnClickYES();
        else
            alert.OnClickNO();
        // Clicking Yes after the first answer must do nothing, so in the No case no Loading ever
        // appears.
        alert.OnClickYES();
        Run(0.2f);
        // Loading is not created at 0.2 s, but by 0.4 s the alert is gone and only a Yes has
        // loaded MapPage and disabled the map button.
        Assert.False(Loading.current);
        Run(0.2f);
        Assert.False(alert);
        Assert.Equal(yes ? "MapPage" : null, Loading.current ? Loading.current.nextScene : null);
        Assert.Equal(!yes, map.enabled);
    }

    [Fact]
    public void TipCallsBackAfterItCloses()
    {
        int calls = 0;
        GameTipAlertPopController tip = GameTipAlertPopController.CreateAlert();
        tip.Show("Twenty at most", () => calls++);
        Assert.Equal("Twenty at most", tip.word.text);
        Run(0.6f);
        tip.OnClickClose();
        tip.OnClickClose();
        // The callback waits for the close to finish, between 0.2 and 0.4 s, and runs once despite
        // the double close.
        Run(0.2f);
        Assert.Equal(0, calls);
        Run(0.2f);
        Assert.Equal(1, calls);
        Assert.False(tip);
    }

    [Fact]
    public void ConfirmAnswersNoOnceAndKeepsItsText()
    {
        bool? answer = null;
        int calls = 0;
        ConfirmPopUpController confirm = ConfirmPopUpController.CreateAlert();
        confirm.txtInfo.text = "Reset?";
        // Show with null keeps the text set before it. After 0.6 s the container is at full scale,
        // and No then Yes answers false exactly once.
        confirm.Show(null, r => { answer = r; calls++; });
        Assert.Equal("Reset?", confirm.txtInfo.text);
        Run(0.6f);
        Assert.Equal(Vector3.one, confirm.container.localScale);
        confirm.OnClickNO();
        confirm.OnClickYES();
        Run(0.4f);
        Assert.False(answer);
        Assert.Equal(1, calls);
        Assert.Null(ConfirmPopUpController.instance);
    }
}
