/*
 * Takes a run from the menu through the shop into the main scene with Play.ToMain, then advances
 * it with empty-line frames or "wait" seconds. The tests check the runner, the camera, the road
 * generators, coins, boosts, the death results, pause and ads. The runner's private collider list
 * is read by reflection, road pieces are found by the name "Road" among Engine.objects, and coins
 * and blocks are found by tag. RunTo steps one frame at a time until the camera passes an x, so
 * any check after it sees that point just crossed rather than landed on. Tests that click boosts
 * in the shop first set TotalCoin to 1000.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class RunTests
{
    static Runner runner
    {
        // Looked up on every read, so after another ToMain loads a new scene it finds the new
        // Runner.
        get { return Find<Runner>("Runner"); }
    }

    static float cameraX
    {
        get { return Camera.main.transform.position.x; }
    }

    // the index of the one enabled collider of the runner
    static int Collider()
    {
        // The list is private to Runner, so reflection reads it. The assert makes any state with
        // zero or several shapes enabled fail right here.
        var colliders = (List<PolygonCollider2D>)typeof(Runner).GetField("colliders", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(runner);
        Assert.Equal(1, colliders.Count(c => c.enabled));
        return colliders.FindIndex(c => c.enabled);
    }

    static List<BlockGenerator> Generators()
    {
        // Order follows Engine.objects, so Generators()[0] is the first road registered.
        return Engine.objects.Where(o => o.name == "Road").Select(o => o.GetComponent<BlockGenerator>()).ToList();
    }

    // frames until the camera has passed x, and one more for the scripts that read it
    static void RunTo(float x)
    {
        while (cameraX < x)
        {
            Lines("");
        }
        Lines("");
    }

    static IEnumerable<Transform> Active(BlockGenerator generator)
    {
        // Everything the generator has out of its pools: the three block kinds and the coin
        // groups.
        return generator.activeBlockDown.Concat(generator.activeBlockUp).Concat(generator.activeBlockDrop).Concat(generator.activeCoin);
    }

    static GameObject[] Ahead(string tag)
    {
        // Only objects with that tag to the right of the runner.
        return GameObject.FindGameObjectsWithTag(tag).Where(o => o.transform.position.x > runner.transform.position.x).ToArray();
    }

    [Fact]
    public void RunnerRunsCameraFollowsAndTouchesJumpOrSlide()
    {
        Game.Start();
        ToMain();
        float start = runner.transform.position.x;
        Lines("wait 1");
        // One second of running covers 10 units, the same as the runSpeed of 10 checked after the
        // head start. The camera x then equals the runner x, and the label and Distance are that x
        // truncated to an int.
        Assert.Equal(10, runner.transform.position.x - start, 3);
        Assert.Equal(runner.transform.position.x, cameraX);
        Assert.Equal("DISTANCE: " + (int)cameraX, Text("Distance"));
        Assert.Equal((int)cameraX, PlayConfig.instance.Distance);
        Assert.Equal(0, Collider());

        // Two touches at x 1000 only 0.1 s apart give one jump sound, so a touch in mid-air does
        // not jump again. A touch at x 200 slides instead.
        Lines("touch 1000", "wait 0.1", "touch 1000");
        Assert.Equal(1, Engine.log.Count(line => line == "sound: jump"));
        Assert.Equal(2, Collider());
        Lines("wait 1.4");
        Assert.Equal(3, Collider());
        Lines("wait 0.5", "touch 200", "");
        Assert.Contains("sound: slide", Engine.log);
        Assert.Equal(1, Collider());
        Lines("wait 1");
        // A second after the slide the first shape is back on and the runner is at y -6.5.
        Assert.Equal(0, Collider());
        Assert.Equal(-6.5f, runner.transform.position.y);
    }

    [Fact]
    public void PassedRoadMovesAheadRefillsThreeSlotsAndDropBlocksFall()
    {
        Game.Start();
        ToMain();
        BlockGenerator road = Generators()[0];
        RunTo(40);
        // Once passed, the road moves 40 units ahead of the x where the camera crossed, from 40 to
        // 80.
        Assert.Equal(80, road.transform.position.x);
        // The pieces fall into three 16-wide slots that start 25 left of the road. A piece at x 70
        // gives floor(15/16) = 0, and one at x 100 gives floor(45/16) = 2.
        Assert.Equal(new double[] { 0, 1, 2 }, Active(road).Select(t => Math.Floor((t.position.x - 80 + 25) / 16)).Distinct().OrderBy(slot => slot));
        List<Transform> placed = Active(road).ToList();

        RunTo(120);
        Assert.Equal(160, road.transform.position.x);
        // Pieces from the last placement that were not reused are switched off.
        Assert.All(placed.Except(Active(road)), t => Assert.False(t.gameObject.activeSelf));
        // Down blocks move between the two pools, but their total stays at 9.
        Assert.Equal(9, road.activeBlockDown.Count + road.inactiveBlockDown.Count);

        while (!Generators().Any(g => g.activeBlockDrop.Any()))
        {
            Lines("");
        }
        Transform drop = Generators().SelectMany(g => g.activeBlockDrop).First();
        Engine.log.Clear();
        // The log is cleared first, so the count below covers only this fall. Ten units short of
        // the block, it is already below y 2.
        RunTo(drop.position.x - 10);
        Assert.True(drop.position.y < 2);
        RunTo(drop.position.x);
        Assert.Equal(-6, drop.position.y);
        Assert.Equal(1, Engine.log.Count(line => line == "sound: drop"));

        // placed again, the block is back up and falls with its sound once more
        while (!drop.gameObject.activeSelf || drop.position.x < cameraX)
        {
            Lines("");
        }
        Assert.Equal(2, drop.position.y);
        // The log is cleared on every frame, so what stays in it is the frame where the block left
        // y 2.
        while (drop.position.y == 2)
        {
            Engine.log.Clear();
            Lines("");
        }
        Assert.Contains("sound: drop", Engine.log);
    }

    [Fact]
    public void BonusTimeBeforeTheHeadStartEndsGeneratesOnlyCoins()
    {
        Game.Start();
        PlayerPrefs.SetInt("TotalCoin", 1000);
        ToMain("HeadStart");
        // At 490 the head start is still running, and every active piece is a coin group, three
        // per road.
        RunTo(490);
        Assert.True(PlayConfig.instance.BonusTime);
        Assert.All(Generators(), g => Assert.Equal(g.activeCoin, Active(g)));
        Assert.All(Generators(), g => Assert.Equal(3, g.activeCoin.Count));
    }

    [Fact]
    public void CoinsAreCollectedPulledByTheMagnetAndPutBack()
    {
        Game.Start();
        PlayerPrefs.SetInt("TotalCoin", 1000);
        ToMain("Magnetic");
        float minDistanceX = Engine.objects.First(o => o.tag == "Coin").GetComponent<MagneticController>().minDistanceX;
        // Wait until some coin ahead is at least 0.5 inside the magnet range, so that one frame
        // has to pull it.
        while (!Ahead("Coin").Any(c => c.transform.position.x - runner.transform.position.x < minDistanceX - 0.5f))
        {
            Lines("");
        }
        GameObject[] coins = Ahead("Coin");
        float[] before = coins.Select(c => c.transform.position.x).ToArray();
        Lines("");
        for (int i = 0; i < coins.Length; i++)
        {
            // Over one frame, coins that started within minDistanceX have moved and coins outside
            // it have not.
            Assert.Equal(before[i] - runner.transform.position.x < minDistanceX, coins[i].transform.position.x != before[i]);
        }

        Lines("coin");
        Assert.False(coins[0].activeSelf);
        Assert.Equal(1, PlayConfig.instance.Coin);
        Assert.Contains("sound: coin", Engine.log);

        // A coin sits in a group, and the group sits in the road.
        Transform road = coins[0].transform.parent.parent;
        float x = road.position.x;
        while (road.position.x == x)
        {
            Lines("");
        }
        // When the road moves ahead, every coin is on again and back in its row at local x 0, 1.5,
        // 3 and so on.
        foreach (Transform group in road.GetComponent<BlockGenerator>().inactiveCoin.Concat(road.GetComponent<BlockGenerator>().activeCoin))
        {
            int k = 0;
            foreach (Transform coin in group)
            {
                Assert.True(coin.gameObject.activeSelf);
                Assert.Equal(1.5f * k++, coin.localPosition.x);
            }
        }
    }

    [Fact]
    public void HeadStartRunsInvincibleThenSlowsThenEndsAndShieldTakesOneHit()
    {
        Game.Start();
        PlayerPrefs.SetInt("TotalCoin", 1000);
        ToMain("HeadStart", "Shield");
        Rigidbody2D body = runner.GetComponent<Rigidbody2D>();
        Material material = runner.GetComponent<SpriteRenderer>().material;
        RunTo(100);
        // During the head start, touches and a hit do nothing: the body is kinematic, the speed is
        // 30, the red channel is 0 and the shield is kept.
        Lines("touch 1000", "touch 100", "hit");
        Assert.True(body.isKinematic);
        Assert.Equal(30, runner.runSpeed);
        Assert.Equal(0, material.color.r);
        Assert.DoesNotContain("sound: jump", Engine.log);
        Assert.DoesNotContain("sound: slide", Engine.log);
        Assert.True(PlayConfig.instance.Shield);

        RunTo(451);
        // By 451 the speed is back to 10, but the body stays kinematic until 500, when the colour
        // returns to white.
        Assert.Equal(10, runner.runSpeed);
        Assert.True(body.isKinematic);
        RunTo(500);
        Assert.False(body.isKinematic);
        Assert.Equal(Color.white, material.color);

        while (!Ahead("Block").Any())
        {
            Lines("");
        }
        // The block nearest ahead of the runner is the one the hit should remove.
        GameObject block = Ahead("Block").OrderBy(b => b.transform.position.x).First();
        Lines("hit");
        Assert.False(block.activeSelf);
        Assert.False(PlayConfig.instance.Shield);
        Assert.Contains("sound: shield", Engine.log);
        // The shield takes the first hit without a death. The second hit, now unshielded, sets
        // Die.
        Assert.False(runner.GetComponent<Animator>().GetBool("Die"));
        while (!Ahead("Block").Any())
        {
            Lines("");
        }
        Lines("hit");
        Assert.True(runner.GetComponent<Animator>().GetBool("Die"));
    }

    [Fact]
    public void DeathShowsResultsAddsCoinsOnceAndKeepsTheBestDistance()
    {
        Game.Start();
        // Starting from 7, one collected coin must bring the saved total to exactly 8.
        PlayerPrefs.SetInt("TotalCoin", 7);
        ToMain();
        RunTo(50);
        Lines("coin", "hit", "wait 1.2");
        Assert.True(runner.GetComponent<Animator>().GetBool("Die"));
        Assert.Equal(4, Collider());
        Assert.False(Find<Button>("Pause").interactable);
        Assert.True(Find<CanvasGroup>("EndPanel").alpha >= 1);
        Assert.Contains("banner Top shown", Engine.log);
        Assert.Contains("ELLAZO: ReportScore success", Engine.log);
        int distance = PlayConfig.instance.Distance;
        Assert.Equal(distance.ToString(), Text("RunDistance"));
        // On a first run the best distance equals the run distance.
        Assert.Equal(distance.ToString(), Text("BestDistance"));
        Assert.Equal("1", Text("RunCoins"));
        Assert.Equal(8, PlayerPrefs.GetInt("TotalCoin"));

        Lines("Back", "wait 0.4");
        ToMain();
        // The second run ends near 45, short of the first run's 50 or more, so the best keeps the
        // first distance.
        RunTo(45);
        Lines("hit", "");
        Assert.Equal(distance.ToString(), Text("BestDistance"));
        Assert.NotEqual(distance.ToString(), Text("RunDistance"));
    }

    [Fact]
    public void PauseFreezesTimeAndTheEndPanelPlaysAgainOrGoesBack()
    {
        Game.Start();
        ToMain();
        Lines("Pause");
        float x = runner.transform.position.x;
        Lines("wait 1");
        // While paused, a second of waiting leaves the runner where it was.
        Assert.Equal(x, runner.transform.position.x);
        Lines("Pause", "");
        // Pausing again and one frame bring timeScale back to 1.
        Assert.Equal(1, Time.timeScale);

        RunTo(45);
        // After a death, Play leads to Option and Back leads to Menu.
        Lines("hit", "Play", "wait 0.4");
        Assert.Equal("Option", Engine.scene);
        Lines("Play", "wait 0.4");
        RunTo(45);
        Lines("hit", "Back", "wait 0.4");
        Assert.Equal("Menu", Engine.scene);

        // pressed while paused, Play and Back still load their scene, where time runs again
        ToMain();
        Lines("Pause");
        Find<UIController>("UIController").Play();
        Lines("wait 0.4");
        Assert.Equal("Option", Engine.scene);
        Lines("Play", "wait 0.4", "Pause");
        Find<UIController>("UIController").Back();
        // Back is checked through where it leads: Play from there reaches Option again.
        Lines("wait 0.4", "Play", "wait 0.4");
        Assert.Equal("Option", Engine.scene);
    }

    [Fact]
    public void FrameTimeLabelShowsTheSmoothedFrameTime()
    {
        Game.Start();
        ToMain();
        Lines("wait 2");
        // A steady 20 ms frame gives 1000 / 20 = 50 fps.
        Assert.Equal("20.0 ms (50 fps)", GUI.text);
    }

    [Fact]
    public void AdsShowHideAndLogTheirEvents()
    {
        Game.Start();
        // One frame lets GoogleAdsController.instance be set up.
        Lines("");
        GoogleAdsController ads = GoogleAdsController.instance;
        ads.ShowBanner();
        ads.ShowBannerTop();
        ads.HideBanner();
        Assert.Equal(new[] { "banner Bottom shown", "banner Top shown", "banner Bottom hidden" }, Engine.log.TakeLast(3));

        ads.RequestInterstitial();
        Assert.Equal("ELLAZO: HandleInterstitialLoaded event received.", Engine.log.Last());
        ads.ShowInterstitial();
        Assert.Equal(new[] { "interstitial shown", "ELLAZO: HandleInterstitialOpened event received",
            "ELLAZO: HandleInterstitialClosing event received", "ELLAZO: HandleInterstitialClosed event received" }, Engine.log.TakeLast(4));
        ads.ShowInterstitial();
        // Nothing requested another interstitial after the first was shown, so the second show
        // reports that none is ready.
        Assert.Equal("ELLAZO: Interstitial is not ready yet.", Engine.log.Last());
    }
}
