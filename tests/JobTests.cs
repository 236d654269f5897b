/*
 * Plays each job of the game from start to end. Tests load a scene, press buttons, drag and wait
 * frames through typed commands. They then check the returned screen text, the captured console
 * lines (♪ sounds, ads, analytics, notifications, opened URLs) and private fields read through
 * reflection. Setting files written before Load decide what remote config and the Facebook graph
 * return, and Data seeds saved progress.
 */
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// One test for each job of JOBS.md, played through the host's scenes and typed commands.
public class JobTests : GameTest
{
    [Fact]
    public void Start_SplashWalksThenOpensTheGameOnTheStartPanel()
    {
        SceneManager.LoadScene("Splash");
        Run("wait 0");
        // After the first frame, the loading zombie is already playing Walk.
        Assert.Equal("Walk", ((Animator)Field(Object.FindObjectOfType<Splash>(), "zombieLoading")).stateName);
        // At 1.5 seconds the start panel has not opened yet; by 2.5 seconds it has, and the splash
        // object is gone.
        Assert.DoesNotContain("StartPanel", Run("wait 1.5"));
        Assert.StartsWith("[StartPanel]", Run("wait 1"));
        Assert.Null(Object.FindObjectOfType<Splash>());
    }

    [Fact]
    public void SavedProgress_SeedsFromBaseConfigAndIsReadBackOnTheNextStart()
    {
        Load();
        // With no saved data, the game writes its own starting record, with the tutorial marked as
        // not done.
        Assert.Contains("\"tutorial\":false,\"blood\":0,\"score\":0", PlayerPrefs.GetString("PlayerData"));
        Database.instance.CharacterSelect = 2;
        Database.instance.Blood = 120;
        Database.instance.WeaponUnlock = new[] { 0, 3 };
        Database.instance.WeaponSelect = 3;
        var next = Path.Combine(Folder, "next.json");
        // Copying the prefs file and pointing prefs at the copy before Engine.Reset makes the
        // second start read only what was written to disk.
        File.Copy(Path.Combine(Folder, "prefs.json"), next);
        System.Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", next);
        Engine.Reset();
        Load();
        Assert.Equal(120, Database.instance.Blood);
        Assert.Equal(new[] { 0, 3 }, Database.instance.WeaponUnlock);
        // Character 2 with weapon 3 loads the player object named "Dual Blade".
        Assert.Equal("Dual Blade", Object.FindObjectOfType<Player>().name);
        Assert.Equal(3, Database.instance.WeaponSelect);
    }

    [Fact]
    public void Tutorial_TappingTheFiveHintsCompletesItAndShowsTheShop()
    {
        Load();
        // The tutorial is not done, so Play opens the tutorial instead of a run.
        Assert.StartsWith("[TutorialPanel]", Run("press Play"));
        int taps = 0;
        // Runs at most 80 half-second frames (40 seconds), ending once the completion text shows.
        for (int i = 0; i < 80 && !Commands.Screen().Contains("Unlock all character !"); i++)
        {
            var buttons = Line(Run("wait 0.5"), "buttons");
            // A hint shows exactly one tap button, and time is stopped while it shows, so the test
            // taps only then.
            if (buttons == "TapLeft" || buttons == "TapRight")
            {
                Assert.Equal(0, Time.timeScale);
                Run("press " + buttons);
                taps++;
            }
        }
        Assert.Equal(5, taps);
        // The tutorial spawns one zombie of each of the three kinds, in this order.
        Assert.Equal(new[] { "Zombie(Clone)", "Zombie Slide(Clone)", "Zombie Knockback(Clone)" },
            Engine.Objects.Where(o => o.GetComponent<Zombie>() != null && o.name.EndsWith("(Clone)")).Select(o => o.name));
        Assert.True(Database.instance.Tutorial);
        Assert.Contains("Notification: Tutorial Complete. Unlock all character !", Commands.Screen());
        var screen = WaitFor("[StartPanel]");
        // After the tutorial, the start panel's buttons include Shop.
        Assert.Equal("Play Shop Music Sound", Line(screen, "buttons"));
    }

    [Fact]
    public void FightRun_KillsAddScoreAndBloodAndHitsLowerTheHealthBar()
    {
        // Data() marks the tutorial as done, so Play starts a run at once.
        Load(Data());
        Run("press Play");
        var management = Management.instance;
        // Fights until the first blood is earned, for at most 30 rounds.
        for (int i = 0; i < 30 && management.currentBlood.text == "0"; i++) Fight(1);
        Assert.Contains(Engine.Objects, o => o.name == "Zombie Ragdoll(Clone)" && o.activeSelf);
        int blood = int.Parse(management.currentBlood.text);
        // The first kill in this run gives 11 blood, and the score is three times the blood, so
        // 33.
        Assert.Equal(11, blood);
        Assert.Equal(blood * 3, int.Parse(management.currentScore.text));
        // A killed zombie is deactivated rather than destroyed. The test waits up to 600 frames
        // for the same object to come back.
        var dead = Engine.Objects.First(o => o.name == "Zombie(Clone)" && !o.activeSelf).GetComponent<Zombie>();
        for (int i = 0; i < 600 && !dead.gameObject.activeSelf; i++) Run("wait 0");
        Assert.Equal(1, (int)Field(dead, "currentHealth"));
        // When it comes back, its health is 1 again, and its direction sign matches its side: -1
        // on the left, +1 on the right. It starts more than 12 units from the origin.
        Assert.Equal(System.Math.Sign(dead.transform.position.x), (int)Field(dead, "bothDirection"));
        Assert.True(System.Math.Abs(dead.transform.position.x) > 12);
        WaitFor("hp=4");
        // A hit leaves 4 of 5 health, and the bar shows 4/5 = 0.8.
        Assert.Equal(0.8f, management.healthFillBar.fillAmount);
    }

    [Fact]
    public void Skills_FireOnTheirCooldownAndTheWeaponSkillFreezesTheZombies()
    {
        Load(Data(character: 2));
        Run("press Play");
        Run("wait 1");
        // One second into the run, the unique skill's cooldown is still refilling.
        Assert.True(Management.instance.uniqueSkillCooldown.fillAmount < 1);
        // After 12 seconds of fighting, only the unique skill has fired.
        Fight(12);
        Assert.Contains("♪ Unique Skill", Out.ToString());
        Assert.DoesNotContain("♪ Weapon Skill", Out.ToString());
        // The shield effect from the unique skill has returned as an inactive pooled object.
        Assert.Contains(Engine.Objects, o => o.name == "Shield FX(Clone)" && !o.activeSelf);
        // Eight more seconds (20 in all) bring the weapon skill.
        Fight(8);
        Assert.Contains("♪ Weapon Skill", Out.ToString());
        Assert.True(Management.instance.GetSlowDown);
        Assert.Equal(80, Management.instance.SlowDownEffective);
        Assert.Equal("Frozen Fade In", Management.instance.frozenScreenAnimator.stateName);
        var wave = Object.FindObjectOfType<Player>().slowEffect;
        // The slowing wave grew past a scale of 5 and then switched itself off.
        Assert.False(wave.activeSelf);
        Assert.True(wave.transform.localScale.x > 5);
    }

    [Fact]
    public void GameOver_RevivesWithTheAdThenOpensTheResultBoard()
    {
        // The rated flag stops the rating popup, so NoThanks goes straight to the result board.
        PlayerPrefs.SetInt("rated", 1);
        Load(Data());
        // Six seconds on the start screen gives the ads time to load; the ads job finds them ready
        // after four.
        Run("wait 6");
        Run("press Play");
        // With no taps, the player dies and the revive popup opens.
        WaitFor("[RevivePopup]");
        Assert.Contains("♪ Death", Out.ToString());
        Assert.DoesNotContain(Object.FindObjectsOfType<Zombie>(), z => (bool)Field(z, "isAlive"));
        // Revive plays the rewarded ad and returns to the run with full health of 5.
        var screen = Run("press Revive");
        Assert.Contains("[ad] rewarded video", Out.ToString());
        Assert.StartsWith("[GamePanel]", screen);
        Assert.Contains("hp=5", screen);
        Fight(10);
        WaitFor("[RevivePopup]");
        // Read before NoThanks. These values must become the result board, the best score and the
        // saved totals. The saved best was 0, so it becomes this score.
        int score = (int)Field(Management.instance, "score"), blood = (int)Field(Management.instance, "blood");
        Run("press NoThanks");
        screen = WaitFor("Replay");
        Assert.Equal(score.ToString(), Line(screen, "Best"));
        Assert.Equal(score.ToString(), Line(screen, "ResultScore"));
        Assert.Equal(blood.ToString(), Line(screen, "ResultBlood"));
        Assert.Equal(score, Database.instance.Score);
        Assert.Equal(blood, Database.instance.Blood);
    }

    [Fact]
    public void DoubleBlood_TheRewardedAdBanksTheRunsBloodOnceMore()
    {
        PlayerPrefs.SetInt("rated", 1);
        Load(Data());
        Run("wait 6");
        Run("press Play");
        // Fifteen rounds of fighting, so the run earns blood before the player dies.
        Fight(15);
        WaitFor("[RevivePopup]");
        int blood = (int)Field(Management.instance, "blood");
        Run("press NoThanks");
        WaitFor("DoubleBlood");
        Assert.StartsWith("[DoublePopup]", Run("press DoubleBlood"));
        // Watching the ad banks the run's blood a second time, so 11 blood becomes 22, both on
        // screen and in Database.
        var screen = Run("press WatchDouble");
        Assert.StartsWith("[LosePanel]", screen);
        Assert.Equal((blood * 2).ToString(), Line(screen, "ResultBlood"));
        Assert.Equal(blood * 2, Database.instance.Blood);
        // The offer can be taken only once, so its button is gone afterwards.
        Assert.DoesNotContain("DoubleBlood", Line(screen, "buttons"));
    }

    [Fact]
    public void Rating_AStarTapClosesThePopupAndOpensTheResultBoard()
    {
        Load(Data());
        // The rated flag is not set, and a threshold of 0 lets any score bring up the rating
        // popup.
        Management.instance.scoreShowRating = 0;
        Run("wait 6");
        Run("press Play");
        WaitFor("[RevivePopup]");
        Assert.StartsWith("[RatingPopup]", Run("press NoThanks"));
        Run("press Star5");
        // Tapping the fifth star plays the animation on index 4.
        Assert.Equal("Rating Star", Management.instance.starRatingAnimator[4].stateName);
        // The popup is still open after 0.5 seconds and has closed by 1.1 seconds.
        Assert.StartsWith("[RatingPopup]", Run("wait 0.5"));
        Assert.StartsWith("[LosePanel]", Run("wait 0.6"));
        // A five-star rating opens the store page and records Rating as 1.
        Assert.Contains("[open url] market://details?id=", Out.ToString());
        Assert.Equal(1, Database.instance.Rating);
    }

    [Fact]
    public void Shop_PicksACharacterBrowsesBuysAndSelectsTheWeapon()
    {
        Load(Data(blood: 1000));
        var screen = Run("press Shop");
        Assert.StartsWith("[ShopPanel]", screen);
        Assert.Equal("1000", Line(screen, "TotalBlood"));
        // Character 0 shows gloves; the first glove is owned, so there is no Buy button.
        Assert.Equal("Glove 1", Line(screen, "Description"));
        Assert.DoesNotContain("Buy", Line(screen, "buttons"));
        Assert.Equal("Sword 1", Line(Run("press Character1"), "Description"));
        // Dragging the weapon list 120 units left snaps it to the next weapon.
        screen = Run("drag Weapons1 -120");
        Assert.Equal("Sword 2", Line(screen, "Description"));
        Assert.Equal("100", Line(screen, "Price"));
        // Clearing the output lets the test count only the sounds from the next two moves.
        Out.GetStringBuilder().Clear();
        Run("press NextWeapon");
        Run("drag Weapons1 0");
        Assert.Equal("Sword 3", Line(Run("wait 0.5"), "Description"));
        // Each move, by button or by drag, plays one Equipment sound.
        Assert.Equal(2, Out.ToString().Split('\n').Count(l => l == "♪ Equipment"));
        Assert.Equal("Sword 2", Line(Browse("PrevWeapon", 1), "Description"));
        // Buying the 100-blood sword leaves 1000 - 100 = 900.
        Assert.Equal("900", Line(Run("press Buy"), "TotalBlood"));
        // Closing the shop keeps the chosen character, the unlocked sword and the selected weapon.
        Assert.StartsWith("[StartPanel]", Run("press CloseShop"));
        Assert.Equal(1, Database.instance.CharacterSelect);
        Assert.Equal(new[] { 0, 1 }, Database.instance.WeaponUnlock);
        Assert.Equal(1, Database.instance.WeaponSelect);
    }

    [Fact]
    public void SaleOff_TheWatchedAdKeepsTheDiscountAndTheShopChargesIt()
    {
        Setting("FIREBASE_REMOTE_CONFIG", RemoteConfig);
        Load(Data(blood: 1000));
        Run("wait 6");
        var screen = Run("press Shop");
        Assert.StartsWith("[SaleOffPopup]", screen);
        // The price is the weapon index times 100, less 30 percent. For example, weapon 2 gives
        // 200 - 60 = 140.
        int weapon = (int)Field(Management.instance, "randomSellOff"), price = 100 * weapon - weapon * 30;
        Assert.Equal("Discount: 30%", Line(screen, "Discount"));
        Assert.Equal("New price: " + price, Line(screen, "NewPrice"));
        Assert.StartsWith("[ShopPanel]", Run("press WatchSale"));
        Assert.Contains("[ad] rewarded video", Out.ToString());
        // Watching the ad records only the drawn weapon as discounted.
        Assert.Equal(new[] { weapon }, Database.instance.WeaponSellOff);
        // Pressing NextWeapon once per index, starting from the first glove, reaches the
        // discounted weapon.
        Assert.Equal(price.ToString(), Line(Browse("NextWeapon", weapon), "Price"));
        Assert.Equal((1000 - price).ToString(), Line(Run("press Buy"), "TotalBlood"));
    }

    [Fact]
    public void Ranking_LoginPostsTheBestScoreAndTheRankPanelShowsTheLeaderboard()
    {
        // The graph answers only for "me", with the ID the test checks.
        Setting("FACEBOOK_GRAPH", "{\"me\": {\"id\": \"rank-1\", \"first_name\": \"Rita\"}}");
        Load(Data(score: 777));
        Assert.StartsWith("[RankPanel]", Run("press Ranking"));
        var screen = Run("press Login");
        Assert.Equal("rank-1", Database.instance.UserID);
        // Once logged in, the panel hides the Login button.
        Assert.DoesNotContain("Login", Line(screen, "buttons"));
        // Waits at most 3 seconds (6 frames) for the player's row.
        screen = WaitFor("Me Name: Rita", 3);
        Assert.Equal("777", Line(screen, "Me Score"));
        int row = int.Parse(Line(screen, "Me Position"));
        // The row numbered by Me Position holds the player's own name.
        Assert.Equal("Rita", Line(screen, "Rank" + row + " Name"));
    }

    [Fact]
    public void FacebookAccount_SignsInWithTheProfileFriendsAndTheirScores()
    {
        // The path is relative to the test's working directory, four levels up.
        Setting("FACEBOOK_GRAPH", File.ReadAllText("../../../../stubs/samples/facebook-graph.json"));
        Load(Data());
        // After 1.2 seconds on the start screen, the account has signed in without any press.
        Run("wait 1.2");
        Assert.True(FB.IsLoggedIn);
        Assert.Equal("1001", FacebookManager.player.userID);
        Assert.Equal("Alex", Database.instance.UserName);
        FacebookManager.instance.GetFriends();
        Assert.Equal(new[] { "Sam 1200", "Kim 800" }, FacebookManager.playerFriends.Select(f => f.userName + " " + f.score));
        Texture picture = null;
        FacebookManager.LoadImgFromID("1002", t => picture = t);
        // The loaded friend picture is 60 by 60.
        Assert.Equal((60, 60), (picture.width, picture.height));
    }

    [Fact]
    public void RemoteConfig_FetchedValuesAreSavedAndDriveTheStartAd()
    {
        Setting("FIREBASE_REMOTE_CONFIG", RemoteConfig);
        Load(Data());
        var config = RemoteConfigController.GetInstance();
        Assert.Equal(30, config._DiscountPrice);
        Assert.True(config._QuitAds);
        Assert.Equal(30, PlayerPrefs.GetInt("discount_price"));
        // Fetched values are saved to prefs; booleans are saved as the strings "True" or "False".
        Assert.Equal("True", PlayerPrefs.GetString("start_ads"));
        Run("wait 6");
        Run("press Play");
        // start_ads is true, so the first Play shows an interstitial.
        Assert.Contains("[ad] interstitial", Out.ToString());
    }

    [Fact]
    public void Ads_ConfigComesFromTheServerAndTheInterstitialShowsOnTheFirstPlayAndOnEscape()
    {
        Setting("FIREBASE_REMOTE_CONFIG", RemoteConfig);
        Load(Data());
        // Right after loading, no ad is ready; four seconds later the rewarded ID from the server
        // has been saved and an ad is ready.
        Assert.False(MyAdvertisement.instance.IsReady());
        Run("wait 4");
        Assert.Equal("ADMOB_REWARDED_ID", PlayerPrefs.GetString("admobreward"));
        Assert.True(MyAdvertisement.instance.IsReady());
        Run("press Play");
        Run("press Pause");
        Run("press Resume");
        Run("press Pause");
        // Pausing and resuming add no interstitial; only the first Play showed one.
        Assert.Single(Out.ToString().Split('\n'), l => l == "[ad] interstitial");
        // With quit_ads set, Escape shows a second interstitial and asks the engine to quit.
        Run("key escape");
        Assert.Equal(2, Out.ToString().Split('\n').Count(l => l == "[ad] interstitial"));
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void InternetCheck_PlayWaitsBehindConnectingUntilARequestSucceeds()
    {
        // Only the internet requirement is set; everything else keeps its default.
        Setting("FIREBASE_REMOTE_CONFIG", "{\"internet_require\": true}");
        SceneManager.LoadScene("Splash");
        // Two seconds on the splash, then single frames until the start panel opens.
        var screen = Run("wait 2");
        while (!screen.StartsWith("[StartPanel]")) screen = Run("wait 0");
        screen = Run("wait 0");
        // On the first frame with the start panel, the check is still pending, so Play is hidden.
        Assert.Equal("Connecting...", Line(screen, "InternetWarning"));
        Assert.DoesNotContain("Play", Line(screen, "buttons"));
        // By the next frame the request has succeeded, so the warning is gone and Play shows.
        screen = Run("wait 0");
        Assert.Null(Line(screen, "InternetWarning"));
        Assert.Contains("Play", Line(screen, "buttons"));
        Run("wait 3.1");
        // 3.1 seconds later, the rewarded ad is ready.
        Assert.True(MyAdvertisement.instance.IsReady());
    }

    [Fact]
    public void Analytics_EndOfGameReviveAndShoppingAreTracked()
    {
        PlayerPrefs.SetInt("rated", 1);
        Load(Data(blood: 500));
        Run("wait 6");
        Run("press Play");
        WaitFor("[RevivePopup]");
        Run("press NoThanks");
        // From the result board the test goes to the shop, skips the sale offer and buys the
        // second glove.
        WaitFor("ToShop");
        Run("press ToShop");
        Run("press SkipSale");
        Browse("NextWeapon", 1);
        Run("press Buy");
        var log = Out.ToString();
        // Each event is logged with its fields joined by " / ", covering the cancelled revive, the
        // class balance, the end of game and the purchase.
        Assert.Contains("[analytics] Ads_Reward_Revive / State 0 / Cancel / 0", log);
        Assert.Contains("[analytics] GameBalance_Class / Kungfu Master / Kill / 0", log);
        Assert.Contains("[analytics] End_game State=0 Class=Kungfu Master", log);
        Assert.Contains("[analytics] Shop / Buy / Glove1 / 0", log);
        Assert.Contains("[analytics] Shop Buy=Glove1", log);
    }

    [Fact]
    public void Reminders_GoingToTheBackgroundOrQuittingSchedulesThemAndComingBackCancels()
    {
        Load();
        Run("pause");
        // Going to the background schedules two reminders: one day (86400 s) and three days
        // (259200 s) ahead.
        Assert.Equal(new[] { 86400.0, 259200.0 }, NotificationManager.Scheduled.Select(n => n.Delay.TotalSeconds));
        Assert.Contains("[notification] in 259200 s: The zombie army is overwhelming. / Come back and kill them all quickly.", Out.ToString());
        Run("resume");
        // Coming back cancels all of them.
        Assert.Empty(NotificationManager.Scheduled);
        Assert.EndsWith("[notification] all cancelled", Out.ToString().TrimEnd());
        Run("quit");
        // Quitting schedules the same two reminders again.
        Assert.Equal(2, NotificationManager.Scheduled.Count);
    }

    [Fact]
    public void Pause_FreezesTheRunBehindThePausePanelAndResumeContinues()
    {
        Load(Data());
        Run("press Play");
        var screen = Run("press Pause");
        Assert.StartsWith("[PausePanel]", screen);
        float time = Time.time;
        Run("wait 1");
        // While paused, Time.time does not advance.
        Assert.Equal(time, Time.time);
        Assert.StartsWith("[GamePanel]", Run("press Resume"));
        Run("wait 1");
        // After resuming, a one-second wait advances time by more than 0.9 seconds.
        Assert.True(Time.time > time + 0.9f);
    }

    [Fact]
    public void Sound_TheTogglesMuteAndUnmuteMusicAndSounds()
    {
        Load(Data());
        Run("press Music");
        // The Music toggle mutes the music source.
        Assert.True(Audio.instance.musicSource.mute);
        Run("press Sound");
        Run("press Shop");
        Run("press CloseShop");
        // With sounds off, opening and closing the shop prints no ♪ line.
        Assert.DoesNotContain("♪", Out.ToString());
        Run("press Sound");
        // The second Sound press turns sounds back on, and the toggle animates to Enable.
        Assert.Equal("Toggle Enable", ((Animator)Field(Object.FindObjectOfType<Setting>(), "soundToggleAnimator")).stateName);
        Run("press Shop");
        Assert.Contains("♪ Slash Click", Out.ToString());
    }

    [Fact]
    public void Effects_CameraFollowsAndZoomsTheBackgroundRecyclesAndEffectsReturnThemselves()
    {
        Load(Data(character: 3));
        var ground = Object.FindObjectsOfType<Parallax>().First(p => !p.staticScroll).transform;
        // Puts the three scrolling ground tiles on one point, so the test can check that recycling
        // spreads them out again and keeps their y and z.
        for (int i = 0; i < 3; i++) ground.GetChild(i).position = new Vector3(0, -2, 1);
        Run("press Play");
        Fight(11);
        LightningBolt bolt = null;
        // Waits at most 90 frames for a lightning bolt to appear.
        for (int i = 0; i < 90 && bolt == null; i++)
        {
            Run("wait 0");
            bolt = Object.FindObjectOfType<LightningBolt>();
        }
        // The inner line of the bolt has 6 points.
        Assert.Equal(6, bolt.lineRendererInner.positionCount);
        Run("wait 0.7");
        // After 0.7 seconds, the bolt and the hit effect have returned as inactive pooled objects.
        Assert.False(bolt.gameObject.activeSelf);
        Assert.Contains(Engine.Objects, o => o.name == "Hit Effect(Clone)" && !o.activeSelf);
        var camera = Camera.main;
        // The camera follows the player and stays within 1.5 units of them.
        Assert.InRange(camera.transform.position.x - Object.FindObjectOfType<Player>().transform.position.x, -1.5f, 1.5f);
        var tiles = Object.FindObjectsOfType<Parallax>().First(p => !p.staticScroll).transform;
        var x = Enumerable.Range(0, 3).Select(i => tiles.GetChild(i).position.x).OrderBy(t => t).ToArray();
        // The tiles end up 20 units apart, within 3 decimal places, and the camera stays between
        // the outer two.
        Assert.Equal(20, x[1] - x[0], 3);
        Assert.Equal(20, x[2] - x[1], 3);
        Assert.InRange(camera.transform.position.x, x[0], x[2]);
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal((-2f, 1f), (tiles.GetChild(i).position.y, tiles.GetChild(i).position.z)));
        // Runs 0.1-second frames until the player's death sound plays, at most 600 of them.
        for (int i = 0; i < 600 && !Out.ToString().Contains("♪ Death"); i++) Run("wait 0.1");
        Run("wait 0.5");
        // After death, the camera has zoomed in below a size of 5.
        Assert.True(camera.orthographicSize < 5);
    }
}
