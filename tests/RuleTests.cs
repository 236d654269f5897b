/*
 * Checks the rules the jobs rest on, often by calling game methods directly or by changing private
 * level data through reflection before a run. The tests cover kill bonuses, shop prices and
 * discounts, weighted and side-balanced spawning, difficulty steps, the branches of game over,
 * revive, rating and the sale offer, leaderboard order, config fallbacks, rewarded-ad callbacks
 * and the internet check. Each test builds on the fresh state and fixed seed that GameTest sets
 * up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The rules and branches the jobs rest on.
public class RuleTests : GameTest
{
    [Fact]
    public void KillBonus_AddsTheCharacterAndWeaponPercentTruncatedAndCountsOnlyDuringARun()
    {
        Load(Data(character: 1, weapon: 2));
        Run("press Play");
        var management = Management.instance;
        management.ZombieDead(null, 0, 10);
        // Character 1 with weapon 2 turns 10 blood into 13, and the score is three times the
        // blood, so 39.
        Assert.Equal(("39", "13"), (management.currentScore.text, management.currentBlood.text));
        management.ZombieDead(null, 0, 7);
        // 7 blood with the same bonus gives 9.1, which is cut to 9, so the totals become 22 blood
        // and 66 score.
        Assert.Equal(("66", "22"), (management.currentScore.text, management.currentBlood.text));
        management.GameOver(null);
        management.ZombieDead(null, 0, 10);
        // After GameOver, kills no longer count.
        Assert.Equal("66", management.currentScore.text);
    }

    [Fact]
    public void ShopPrices_DiscountInWholeHundredsChargedAsShownPerCharacterAndNotWithTooLittleBlood()
    {
        Setting("FIREBASE_REMOTE_CONFIG", RemoteConfig);
        Load(Data(blood: 300, sellOff: "[3]"));
        Run("press Shop");
        var screen = Browse("NextWeapon", 3);
        // With 300 blood and weapon 3 discounted, the fourth glove's price is 300 less 30 percent,
        // so 210.
        Assert.Equal(("Glove 4", "210"), (Line(screen, "Description"), Line(screen, "Price")));
        Assert.Equal("90", Line(Run("press Buy"), "TotalBlood"));
        // Buying it leaves 90. The next glove costs 400 at full price.
        Assert.Equal("400", Line(Browse("NextWeapon", 1), "Price"));
        screen = Run("press Buy");
        Assert.Equal("90", Line(screen, "TotalBlood"));
        // With too little blood, nothing is charged, Buy stays, and the unlocked list is
        // unchanged.
        Assert.Contains("Buy", Line(screen, "buttons"));
        Assert.Equal(new[] { 0, 3 }, Database.instance.WeaponUnlock);
        Run("press Character1");
        screen = Browse("NextWeapon", 3);
        // The discount follows the weapon index across characters, so Sword 4 also costs 210,
        // while character 1 still owns only weapon 0.
        Assert.Equal(("Sword 4", "210"), (Line(screen, "Description"), Line(screen, "Price")));
        Assert.Equal(new[] { 0 }, Database.instance.WeaponUnlock);
    }

    [Fact]
    public void ZombieSpawn_PicksByWeightBalancesTheSidesAndQueuesBehindTheLastOffScreen()
    {
        Load(Data());
        var spawn = ZombieSpawn.instance;
        var ratio = typeof(ZombieSpawn).GetMethod("RatioCalculate", BindingFlags.Instance | BindingFlags.NonPublic);
        // With weights 5, 0 and 15, index 1 never comes up, and index 0 is expected 400 × 5/20 =
        // 100 times, so 70 to 130 are accepted.
        var picks = Enumerable.Range(0, 400).Select(_ => (int)ratio.Invoke(spawn, new object[] { new[] { 5, 0, 15 } })).ToList();
        Assert.DoesNotContain(1, picks);
        Assert.InRange(picks.Count(p => p == 0), 70, 130);
        // When all weights are zero, the result is index 0.
        Assert.Equal(0, ratio.Invoke(spawn, new object[] { new[] { 0, 0, 0 } }));

        var level = ((State)Field(spawn, "state")).properties;
        // Fixes the first level's spawn time and zombie length, so spawns come at a steady pace.
        level[0].minSpawnTimeTotal = level[0].maxSpawnTimeTotal = 1.2f;
        level[0].minZombieLength = level[0].maxZombieLength = 4;
        Run("press Play");
        Object.FindObjectOfType<Player>().Invulnerable = true;
        var left = (List<GameObject>)Field(spawn, "zombieL");
        var right = (List<GameObject>)Field(spawn, "zombieR");
        // Half the visible width, measured from the camera's centre.
        float edge = Camera.main.orthographicSize * Camera.main.aspect;
        int spawned = 0, queued = 0;
        for (int frame = 0; frame < 1200; frame++)
        {
            int l = left.Count, r = right.Count;
            var lastL = l > 0 ? left[l - 1].transform.position.x : 0;
            var lastR = r > 0 ? right[r - 1].transform.position.x : 0;
            Run("wait 0");
            if (left.Count > l)
            {
                // A new zombie on the left comes only when the left list was not longer than the
                // right, and neither list passes two.
                Assert.True(l <= r);
                Assert.True(left.Count <= 2);
                var x = left[l].transform.position.x;
                // If the last left zombie is still off screen, the new one queues farther left
                // behind it. Otherwise it appears 4 units past the left edge.
                if (l > 0 && lastL < Camera.main.transform.position.x - edge) { Assert.True(x < lastL); queued++; }
                else Assert.Equal(-(4 + edge), x, 3);
                spawned++;
            }
            if (right.Count > r)
            {
                // The right side spawns only when it is behind the left, and it mirrors the left's
                // placement.
                Assert.True(r < l);
                Assert.True(right.Count <= 2);
                var x = right[r].transform.position.x;
                if (r > 0 && lastR > Camera.main.transform.position.x + edge) { Assert.True(x > lastR); queued++; }
                else Assert.Equal(4 + edge, x, 3);
                spawned++;
            }
        }
        Assert.True(spawned >= 3);
        Assert.True(queued >= 2);
    }

    [Fact]
    public void ZombieSides_AKnockedBackZombieStaysInItsSidesList()
    {
        Load(Data());
        ((State)Field(ZombieSpawn.instance, "state")).properties[0].zombieSpawnRate = new[] { 0, 0, 1 };
        Run("press Play");
        var player = Object.FindObjectOfType<Player>();
        player.Invulnerable = true;
        Zombie hit = null;
        for (int i = 0; i < 40 && hit == null; i++)
        {
            Fight(1);
            // Finds a zombie that has been hit down to 1 health and is walking in again.
            hit = Object.FindObjectsOfType<Zombie>().FirstOrDefault(z => (int)Field(z, "currentHealth") == 1 && Field(z, "state").ToString() == "Find");
        }
        var left = (List<GameObject>)Field(ZombieSpawn.instance, "zombieL");
        // Whichever side of the player it ended up on, it belongs to that side's list.
        Assert.Equal(hit.transform.position.x < player.transform.position.x, left.Contains(hit.gameObject));
    }

    [Fact]
    public void Progression_DifficultyRisesWithKillsUpToTheLastLevelAndBalanceWithScore()
    {
        Load(Data());
        Run("press Play");
        var spawn = ZombieSpawn.instance;
        var levels = new List<int>();
        for (int kill = 1; kill <= 30; kill++)
        {
            Management.instance.ZombieDead(null, 0, 10);
            levels.Add(spawn.CurrentDifficult);
        }
        // Thirty kills: level 0 lasts 4 kills, level 1 lasts 10 and level 2 the remaining 16, so
        // the difficulty rises on the 5th and 15th kills and then stays at the last level.
        Assert.Equal(new[] { 4, 10, 16 }, new[] { 0, 1, 2 }.Select(level => levels.Count(l => l == level)));
        Assert.Equal(2.5f, spawn.MovementSpeed);
        Assert.Equal(1, Database.instance.Balance);
        var next = Engine.Objects.Single(o => o.name == "Background 1(Clone)");
        // The next background starts almost transparent, is fully shown after 2.1 seconds, and the
        // old one is then switched off.
        Assert.True(next.GetComponentInChildren<SpriteRenderer>().color.a < 0.1f);
        Run("wait 2.1");
        Assert.Equal(1f, next.GetComponentInChildren<SpriteRenderer>().color.a);
        Assert.False(Engine.Objects.Single(o => o.name == "Background 0(Clone)").activeSelf);
    }

    [Fact]
    public void GameOverBranches_ASkippedReviveEndsTheRunAndEveryThirdGameOverShowsTheInterstitial()
    {
        PlayerPrefs.SetInt("rated", 1);
        // "skip" makes the rewarded ad end without a reward, so Revive leads to the lose panel.
        System.Environment.SetEnvironmentVariable("ADS_REWARD", "skip");
        Load(Data());
        Run("wait 6");
        Run("press Play");
        WaitFor("[RevivePopup]");
        Assert.StartsWith("[LosePanel]", Run("press Revive"));
        Assert.Contains("[ad] rewarded video", Out.ToString());
        // No interstitial appears after the first or second game over; one appears after the
        // third.
        for (int game = 2; game <= 3; game++)
        {
            Assert.DoesNotContain("[ad] interstitial", Out.ToString());
            WaitFor("Replay");
            Run("press Replay");
            WaitFor("[RevivePopup]");
            Run("press NoThanks");
        }
        Assert.Contains("[ad] interstitial", Out.ToString());
    }

    [Fact]
    public void ReviveBranches_ARevivedRunCountsDownTheSkillsAgainWithTheTrailsOn()
    {
        PlayerPrefs.SetInt("rated", 1);
        Load(Data());
        Run("wait 6");
        Run("press Play");
        WaitFor("[RevivePopup]");
        var player = Object.FindObjectOfType<Player>();
        Run("press Revive");
        // Records the output length, so the later check covers only what was printed after the
        // revive.
        int revived = Out.ToString().Length;
        Assert.All(player.trail, t => Assert.True(t.enabled));
        player.Invulnerable = true;
        // While invulnerable, 12.5 seconds is long enough for the unique skill to fire again.
        Run("wait 12.5");
        Assert.Contains("♪ Unique Skill", Out.ToString().Substring(revived));
    }

    [Fact]
    public void DoubleBloodOffer_ShowsOnlyForARunThatEarnedBlood()
    {
        PlayerPrefs.SetInt("rated", 1);
        Load(Data());
        Run("wait 6");
        Run("press Play");
        // One direct kill earns this run some blood, so the double offer shows.
        Management.instance.ZombieDead(null, 0, 10);
        WaitFor("[RevivePopup]");
        Run("press NoThanks");
        WaitFor("DoubleBlood");
        Run("press DoubleBlood");
        Run("press SkipDouble");
        Run("press Replay");
        WaitFor("[RevivePopup]");
        // The replayed run earns nothing, so no offer appears.
        Assert.DoesNotContain("DoubleBlood", Run("press NoThanks"));
        Assert.DoesNotContain("DoubleBlood", WaitFor("Replay"));
    }

    [Fact]
    public void RatingBranches_LaterAfterAStarClosesOnceAndThePopupShowsOnlyOnce()
    {
        Load(Data());
        Management.instance.scoreShowRating = 0;
        Run("wait 6");
        Run("press Play");
        WaitFor("[RevivePopup]");
        Run("press NoThanks");
        Run("press Star2");
        // Later, after a two-star tap, closes the popup straight to the lose panel.
        Assert.StartsWith("[LosePanel]", Run("press Later"));
        Run("wait 1.5");
        // The end of game is logged once, and no store page opens below five stars.
        Assert.Single(Out.ToString().Split('\n'), l => l.StartsWith("[analytics] End_game"));
        Assert.DoesNotContain("[open url]", Out.ToString());
        Run("press Replay");
        WaitFor("[RevivePopup]");
        // The popup shows only once, so the next game over goes straight to the lose panel.
        Assert.StartsWith("[LosePanel]", Run("press NoThanks"));
    }

    [Fact]
    public void SaleOffDraw_OffersOnlyAWeaponNeitherOwnedNorDiscountedAndSkippingOrNoneLeftOpensTheShop()
    {
        Setting("FIREBASE_REMOTE_CONFIG", RemoteConfig);
        // Weapons 0, 1 and 3 are owned and 2 is discounted, so the draw offers weapon 4: 400 less
        // 30 percent, which is 280.
        Load(Data(unlock: "[0,1,3]", sellOff: "[2]"));
        Run("wait 6");
        var screen = Run("press Shop");
        Assert.Equal("Old price: 400", Line(screen, "OldPrice"));
        Assert.Equal("New price: 280", Line(screen, "NewPrice"));
        Assert.StartsWith("[ShopPanel]", Run("press SkipSale"));
        Assert.Contains("[analytics] Ads_Reward_Discount / Glove4 / Cancel / 0", Out.ToString());
        // Skipping logs a cancel and adds nothing to the discount list.
        Assert.Equal(new[] { 2 }, Database.instance.WeaponSellOff);
        Run("press CloseShop");
        Run("press Shop");
        Run("press WatchSale");
        Run("press CloseShop");
        // With 4 also discounted, no weapon is left to offer, so the shop opens directly.
        Assert.StartsWith("[ShopPanel]", Run("press Shop"));
        Assert.Equal(new[] { 2, 4 }, Database.instance.WeaponSellOff);
    }

    [Fact]
    public void Leaderboard_RowsComeBestFirstFromTheServerWithThePlayersPosition()
    {
        // Posts three other players' scores before the game starts, to fill the leaderboard.
        foreach (var (id, score) in new[] { ("board-a", 90005), ("board-b", 90004), ("board-c", 90002) })
        {
            var form = new WWWForm();
            form.AddField("userID", id);
            form.AddField("name", id);
            form.AddField("score", score);
            new WWW("http://ranking.example/service/game/post_score.php", form);
        }
        Setting("FACEBOOK_GRAPH", "{\"me\": {\"id\": \"board-me\", \"first_name\": \"Bo\"}}");
        Load(Data(score: 90003));
        Run("wait 1.2");
        Run("press Ranking");
        var screen = Run("wait 0");
        // Rows come best first: 90005, 90004, then the player's 90003, then 90002, so the player
        // is third.
        Assert.Equal(new[] { "board-a", "board-b", "Bo", "board-c" }, Enumerable.Range(1, 4).Select(i => Line(screen, "Rank" + i + " Name")));
        // Only the group separator varies with culture, so mapping it to a comma makes the check
        // work in any culture.
        Assert.Equal("90,005", Line(screen, "Rank1 Score").Replace('\u00a0', ',').Replace('.', ','));
        Assert.Equal("3", Line(screen, "Me Position"));
    }

    [Fact]
    public void RemoteConfig_WithoutAFetchTheSavedValuesOrDefaultsStandAndEscapeQuitsWithoutAnAd()
    {
        Load(Data());
        var config = RemoteConfigController.GetInstance();
        // With nothing fetched or saved, the defaults are 3 seconds, 20 percent and no quit ad.
        Assert.Equal((3, 20, false), (config._AdsTime, config._DiscountPrice, config._QuitAds));
        Run("wait 6");
        Run("key escape");
        Assert.True(Engine.QuitRequested);
        Assert.DoesNotContain("[ad]", Out.ToString());

        // A new prefs file holds values saved earlier, which must then stand in place of the
        // defaults.
        System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", System.IO.Path.Combine(Folder, "saved.json"));
        PlayerPrefs.SetInt("ads_time", 5);
        PlayerPrefs.SetString("quit_ads", "True");
        Engine.Reset();
        Load(Data());
        Assert.Equal((5, true), (RemoteConfigController.GetInstance()._AdsTime, RemoteConfigController.GetInstance()._QuitAds));
    }

    [Fact]
    public void RewardedAd_CompletesOrFailsOnceAfterTheSceneReloadsAndIsLoadedAgain()
    {
        Load();
        Run("wait 4");
        SceneManager.LoadScene("Game");
        Run("wait 0");
        var ads = MyAdvertisement.instance;
        int done = 0, failed = 0;
        ads.ShowReward(() => done++, () => failed++);
        // A completed ad calls only the success callback, and another ad is loaded right away.
        Assert.Equal((1, 0), (done, failed));
        Assert.True(ads.IsReady());
        System.Environment.SetEnvironmentVariable("ADS_REWARD", "skip");
        ads.ShowReward(() => done++, () => failed++);
        // A skipped ad calls only the failure callback, and the ad is ready again.
        Assert.Equal((1, 1), (done, failed));
        Assert.True(ads.IsReady());
    }

    [Fact]
    public void InternetCheck_AFailedRequestShowsTheErrorAndResumingChecksAgain()
    {
        Setting("FIREBASE_REMOTE_CONFIG", "{\"internet_require\": true}");
        // With the proxy pointed at the closed port, the internet check fails.
        Online = false;
        SceneManager.LoadScene("Splash");
        var screen = Run("wait 2.5");
        // After 2.5 seconds, the error text shows and Play is hidden.
        Assert.Equal("Error. Please check your internet connection!", Line(screen, "InternetWarning"));
        Assert.DoesNotContain("Play", Line(screen, "buttons"));
        Online = true;
        // Resuming checks again; with the server reachable, the warning clears and Play shows.
        screen = Run("resume");
        Assert.Null(Line(screen, "InternetWarning"));
        Assert.Contains("Play", Line(screen, "buttons"));
    }
}
