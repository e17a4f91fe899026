/*
 * Drives the in-app purchase popup through unpaid, bought, restored and closed cases. Shop() sets
 * the two product ids before the prefabs load and counts every event_unlock_content dispatch in
 * m_unlocks. Each test then compares unlock flags, ad removal, that count and the number of
 * BlockLayer objects.
 */
using UnityEngine;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Number of event_unlock_content dispatches seen since Shop() subscribed.
    /// </summary>
    int m_unlocks;

    IapPopUp Shop()
    {
        UnlockManager.full_version = "shop.full";
        UnlockManager.all_content = "shop.content";
        CommonPrefabs();
        Messenger.AddListener("event_unlock_content", () => m_unlocks++);
        IapPopUp shop = Build<IapPopUp>("IapPopUp", Stage());
        Run(0.1f);
        return shop;
    }

    static int Blocks()
    {
        return Object.FindObjectsOfType<BlockLayer>().Length;
    }

    [Fact]
    public void UnpaidPurchaseBlocksInputThenUnlocksNothing()
    {
        // An unpaid purchase puts up one input-blocking layer for under 0.7 s and changes no flag.
        Shop().OnClickGetFullVersion();
        Run(0.1f);
        Assert.Equal(1, Blocks());
        Run(0.6f);
        Assert.Equal(0, Blocks());
        Assert.False(UnlockManager.instance.GetUnlockAllContent());
        Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(0, m_unlocks);
    }

    [Fact]
    public void BoughtFullVersionUnlocksOnceThenAlertsAlreadyBought()
    {
        IapPopUp shop = Shop();
        PluginManager.Instance.MarkBought("shop.full");
        // The full version sets both unlocks and removes ads, with one content event. A second tap
        // skips the purchase call and shows the already-bought alert instead.
        shop.OnClickGetFullVersion();
        Run(1f);
        Assert.True(UnlockManager.instance.GetUnlockFullVersion());
        Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(1, m_unlocks);
        Assert.DoesNotContain("PluginManager: purchase", Console(shop.OnClickGetFullVersion));
        Assert.Equal("You've already purchased all items.", PluginManager.Instance.internalSDk.lastAlert);
        Run(1f);
        Assert.Equal(0, Blocks());
        Assert.Equal(1, m_unlocks);
    }

    [Theory]
    [InlineData("shop.content", false, true)]
    [InlineData("shop.full", true, true)]
    [InlineData("other", false, false)]
    public void RestoreUnlocksWhatTheStoreReportsOwned(string owned, bool full, bool content)
    {
        // Restore maps owned ids to flags: shop.content gives content only, shop.full gives full
        // and content plus ad removal, and an unknown id gives nothing.
        IapPopUp shop = Shop();
        PluginManager.Instance.MarkBought(owned);
        shop.OnClickRestore();
        Run(1f);
        Assert.Equal(full, UnlockManager.instance.GetUnlockFullVersion());
        Assert.Equal(content, UnlockManager.instance.GetUnlockAllContent());
        Assert.Equal(full, PluginManager.Instance.IsAdRemovedByIAP);
        Assert.Equal(content ? 1 : 0, m_unlocks);
    }

    [Fact]
    public void CloseIgnoresTapsThenDestroysAndStopsListening()
    {
        IapPopUp shop = Shop();
        // After close, taps are ignored. The popup survives 0.7 s but is gone by 0.9 s. A later
        // purchase event no longer unlocks anything, so the listener was dropped.
        shop.OnClickClose();
        Assert.DoesNotContain("PluginManager: purchase", Console(shop.OnClickGetFullVersion));
        Run(0.7f);
        Assert.True(shop);
        Run(0.2f);
        Assert.False(shop);
        PluginManager.Instance.MarkBought("shop.full");
        PluginManager.Instance.PurchaseById("shop.full", SkuType.consume);
        Run(0.5f);
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());
    }
}
