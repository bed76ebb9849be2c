/*
 * Drives the shop screen through scripted lines of control names and waits, then reads the UI back
 * with Text and Find. Each test first calls Game.Start. The wallet lives in PlayerPrefs under
 * "TotalCoin". PlayConfig.instance holds the boost flags, their cost and the chosen background.
 */
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class ShopTests
{
    [Fact]
    public void BoostsSetDescriptionFlagAndCostAndPlayPaysForThem()
    {
        Game.Start();
        PlayerPrefs.SetInt("TotalCoin", 1000);
        // Coin and Distance are set nonzero so the next assert shows that opening the shop resets
        // them, along with Cost.
        PlayConfig.instance.Coin = PlayConfig.instance.Distance = 9;
        Lines("Play", "wait 0.4");
        Assert.Equal("1000", Text("Coins"));
        Assert.Equal(0, PlayConfig.instance.Coin + PlayConfig.instance.Distance + PlayConfig.instance.Cost);

        // HeadStart is toggled twice, so it ends off while its description stays shown, and only
        // Magnetic and Shield make up the 250 cost.
        Lines("Magnetic", "Shield", "HeadStart", "HeadStart");
        Assert.Equal("START IMMEDIATELY AT 500 METERS", Text("Description"));
        Assert.True(PlayConfig.instance.Magnetic && PlayConfig.instance.Shield);
        Assert.False(PlayConfig.instance.HeadStart);
        Assert.Equal("250", Text("Cost"));

        Lines("Play", "wait 0.4");
        // Play charges the cost: 1000 - 250 = 750.
        Assert.Equal(750, PlayerPrefs.GetInt("TotalCoin"));
        Assert.Equal("Main", Engine.scene);
    }

    [Fact]
    public void ABoostTheCoinsCannotAffordIsLockedButOneAlreadyOnStaysUsable()
    {
        Game.Start();
        PlayerPrefs.SetInt("TotalCoin", 250);
        // With HeadStart on, the remaining coins cannot cover Magnetic, so pressing it leaves it
        // off.
        Lines("Play", "wait 0.4", "HeadStart", "Magnetic");
        Assert.False(PlayConfig.instance.Magnetic);
        Assert.False(Find<Toggle>("Magnetic").interactable);
        Assert.False(Find<Toggle>("Shield").interactable);
        Assert.True(Find<Toggle>("HeadStart").interactable);

        // Turning HeadStart off frees its cost, so Magnetic unlocks again.
        Lines("HeadStart");
        Assert.True(Find<Toggle>("Magnetic").interactable);
    }

    [Fact]
    public void CoinPackIsBoughtOnlyWhenPaidAndRefunded()
    {
        Game.Start();
        Lines("Play", "wait 0.4", "AddCoin", "wait 0.4");
        // Without a market purchase event, AddCoin only logs a cancel and grants nothing.
        Assert.Contains("ELLAZO: cancel 10k_coin_pack", Engine.log);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoin"));
        Assert.False(Find<Toggle>("Shield").interactable);

        StoreEvents.OnMarketPurchase(StoreAsset.COIN_PACK, "", null);
        Assert.Equal("10000", Text("Coins"));
        Assert.True(Find<Toggle>("Shield").interactable);

        PlayerPrefs.SetInt("TotalCoin", 10300);
        // A refund takes back the pack's 10000 but stops at zero: 10300 gives 300, then 300 gives
        // 0.
        StoreEvents.OnMarketRefund(StoreAsset.COIN_PACK);
        Assert.Equal("300", Text("Coins"));
        StoreEvents.OnMarketRefund(StoreAsset.COIN_PACK);
        Assert.Equal(0, PlayerPrefs.GetInt("TotalCoin"));
    }

    [Fact]
    public void BackgroundPickerStepsSavesAndLocksItsEnds()
    {
        Game.Start();
        Lines("Play", "wait 0.4", "");
        Assert.False(Find<Button>("Prev").interactable);

        // With five backgrounds at orders 0 to 4, five Nexts land on the last one and lock Next.
        Lines("Next", "Next", "Next", "Next", "Next");
        Assert.Equal(4, PlayConfig.instance.BackgroundOrder);
        Assert.False(Find<Button>("Next").interactable);

        Lines("Prev");
        Assert.Equal(3, PlayConfig.instance.BackgroundOrder);
        Assert.True(Find<Button>("Next").interactable && Find<Button>("Prev").interactable);

        Lines("Back", "wait 0.4", "Play", "wait 0.4", "");
        // Reopening shows the saved order 3 as 3/4 = 0.75.
        Assert.Equal(0.75f, Find<Scrollbar>("Scrollbar").value);

        // with four backgrounds a step is a third: back from the last, the shown one is saved
        GameObject.Find("Background5").transform.parent = null;
        // Order 3 is now the last of four, so Prev lands on 2.
        Lines("Next", "Prev");
        Assert.Equal(2, PlayConfig.instance.BackgroundOrder);
    }
}
