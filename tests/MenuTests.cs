/*
 * Drives the menu scenes by feeding typed lines through Play.Lines into Game.Do: button names,
 * "wait" seconds, "key" presses and "signin" answers. After each step the tests check labels,
 * PlayerPrefs, the loaded scene and the Engine.log trace. Each test begins with Game.Start. Some
 * pass a temp prefs file, so that prefs written during one start are read back by a later start,
 * and those tests delete the file at the end. Store and ad outcomes are steered between lines
 * through StoreInventory, StoreEvents and Advertisement.answer.
 */
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void SoundAndMusicSwitchesFlipPrefsLabelsAndSound()
    {
        // The temp file gives the prefs a home that outlives the first start, which is what lets
        // the second Game.Start below read back the switched-off sound.
        string prefs = Path.GetTempFileName();
        Game.Start(prefs);
        // An empty line runs one frame, which lets the menu set its labels from the prefs before
        // they are read.
        Lines("");
        Assert.Equal("SOUND \n ON", Text("SoundLabel"));
        Assert.Equal("MUSIC \n ON", Text("MusicLabel"));
        Assert.True(SoundManager.instance.musicSource.isPlaying);

        Lines("Sound", "Music");
        Assert.Equal("SOUND \n OFF", Text("SoundLabel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("MUSIC \n OFF", Text("MusicLabel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        // The last log entry names the theme track being stopped.
        Assert.Equal("music off: theme", Engine.log.Last());
        // the Music click, after Sound went off, made no sound
        Assert.Equal(1, Engine.log.Count(line => line == "sound: click"));

        Lines("Music");
        Assert.Equal("MUSIC \n ON", Text("MusicLabel"));
        Assert.Equal("music on: theme", Engine.log.Last());

        // Starting again on the same file reads the saved Sound of 0, so the label comes up OFF
        // without any click.
        Game.Start(prefs);
        Assert.Equal("SOUND \n OFF", Text("SoundLabel"));
        File.Delete(prefs);
    }

    [Fact]
    public void MenuLoadsScenesAfterTheWaitAndEscapeQuits()
    {
        Game.Start();
        // After 0.26 s of waiting the menu is still shown, and the one empty frame that follows is
        // what brings up Option.
        Lines("Play", "wait 0.26");
        Assert.Equal("Menu", Engine.scene);
        Lines("");
        Assert.Equal("Option", Engine.scene);
        Lines("Back", "wait 0.3", "Tutorial", "wait 0.3");
        Assert.Equal("Tutorial", Engine.scene);
        Lines("Back", "wait 0.3");
        Assert.Equal("Menu", Engine.scene);
        // Escape on the menu sets Engine.quit.
        Lines("key Escape");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void FirstStartConfiguresOnceAndEachStartHidesBanners()
    {
        Game.Start();
        // Refusing the sign-in raises CancelSignIn to 1, while the first-start setup of sign-in,
        // ads and store still runs.
        Lines("signin no", "");
        Assert.True(PlayConfig.instance.OneTimeConfig);
        Assert.Contains("Play Games activated", Engine.log);
        Assert.Contains("ads initialised: YOUR_UNITY_ADS_GAME_ID", Engine.log);
        Assert.Contains("ELLAZO: HandleAdLoaded event received.", Engine.log);
        Assert.Contains("ELLAZO: Confirmed that store is initialized", Engine.log);
        Assert.Equal(1, PlayerPrefs.GetInt("CancelSignIn"));

        // Owning the no-ads item before coming back to Menu is what makes that start hide both
        // banners, drop the RemoveAds object and set NoAds.
        StoreInventory.GiveItem("no_ads", 1);
        Engine.log.Clear();
        Lines("Play", "wait 0.3", "Back", "wait 0.4");
        // The one-time setup is not repeated on a return to Menu, and no prompt is answered, so
        // the count stays at 1.
        Assert.DoesNotContain("Play Games activated", Engine.log);
        Assert.Equal(1, PlayerPrefs.GetInt("CancelSignIn"));
        Assert.Contains("banner Bottom hidden", Engine.log);
        Assert.Contains("banner Top hidden", Engine.log);
        Assert.True(SoundManager.instance.musicSource.isPlaying);
        Assert.Null(GameObject.Find("RemoveAds"));
        Assert.True(PlayConfig.instance.NoAds);
    }

    [Fact]
    public void SignInStopsAfterThreeRefusalsAndAGoodOneResetsTheCount()
    {
        string prefs = Path.GetTempFileName();
        for (int run = 0; run < 4; run++)
        {
            Game.Start(prefs);
            Lines("signin no", "");
        }
        // Four refused starts leave the count at 3, not 4, so the fourth start no longer raises
        // it.
        Assert.Equal(3, PlayerPrefs.GetInt("CancelSignIn"));

        // Written in the key=value form of the prefs file, a count of 2 is below the stop. A start
        // with no refusal typed ends with the count back at 0.
        File.WriteAllText(prefs, "CancelSignIn=2");
        Game.Start(prefs);
        Lines("");
        Assert.Equal(0, PlayerPrefs.GetInt("CancelSignIn"));
        File.Delete(prefs);
    }

    [Fact]
    public void LeaderboardAndAchievementsNeedAGoodSignIn()
    {
        Game.Start();
        Lines("signin no", "", "Leaderboard", "Achievements", "wait 0.4");
        // After a refusal, both clicks log nothing at all.
        Assert.DoesNotContain("achievements shown", Engine.log);
        Assert.DoesNotContain(Engine.log, line => line.StartsWith("leaderboard"));

        Lines("signin yes", "Leaderboard", "Achievements", "wait 0.4");
        // No run has been played yet, so the reported best is 0.
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: best 0", Engine.log);
        Assert.Contains("achievements shown", Engine.log);
    }

    [Fact]
    public void OnlyAFinishedVideoAddsTheReward()
    {
        Game.Start();
        Lines("", "Video", "wait 0.4");
        // A fresh start has no coins, so a finished video leaves TotalCoin exactly at
        // RewardedCoin.
        Assert.Equal(PlayConfig.instance.RewardedCoin, PlayerPrefs.GetInt("TotalCoin"));

        // A skipped video must leave the total where the finished one put it.
        Advertisement.answer = ShowResult.Skipped;
        Lines("Video", "wait 0.4");
        Assert.Equal(PlayConfig.instance.RewardedCoin, PlayerPrefs.GetInt("TotalCoin"));
    }

    [Fact]
    public void RemoveAdsIsBoughtOnlyWhenPaidAndRefunded()
    {
        Game.Start();
        Lines("", "RemoveAds", "wait 0.4");
        Assert.Contains("ELLAZO: cancel no_ads", Engine.log);
        Assert.False(PlayConfig.instance.NoAds);

        // Firing the purchase event directly, with no click, sets NoAds and removes the button.
        StoreEvents.OnMarketPurchase(StoreAsset.NO_ADS_LTVG, "", null);
        Assert.True(PlayConfig.instance.NoAds);
        Assert.Null(GameObject.Find("RemoveAds"));

        // The item is given first, so that the refund has a balance to take back to 0 and clear
        // NoAds.
        StoreInventory.GiveItem("no_ads", 1);
        StoreEvents.OnMarketRefund(StoreAsset.NO_ADS_LTVG);
        Assert.Equal(0, StoreInventory.GetItemBalance("no_ads"));
        Assert.False(PlayConfig.instance.NoAds);
    }

    [Fact]
    public void RemoveAdsIsNotBoughtAgainWhenOwned()
    {
        Game.Start();
        StoreInventory.GiveItem("no_ads", 1);
        // When the item is already owned, the click logs that and never starts a purchase, so no
        // cancel follows.
        Lines("RemoveAds", "wait 0.4");
        Assert.Contains("ELLAZO: No Ads product is already bought", Engine.log);
        Assert.DoesNotContain("ELLAZO: cancel no_ads", Engine.log);
    }
}
