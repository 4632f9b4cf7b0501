using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using GartaNix;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

// The online library (GartaNix.LoopWrapper over the Atlas stand-in) through the start.
public class OnlineTests
{
    /// <summary>
    /// Returns the text from the first `from` up to the first `to` found at or after it, or to the
    /// end when `to` is absent; `from` is included and `to` is not. For example, Between("a x b y",
    /// "x", "y") is "x b ". A missing `from` fails the test. Because `to` is searched from the
    /// start of `from`, a `to` that begins `from` gives an empty slice.
    /// </summary>
    static string Between(string output, string from, string to)
    {
        int a = output.IndexOf(from, StringComparison.Ordinal);
        Assert.True(a >= 0, "missing: " + from);
        int b = output.IndexOf(to, a, StringComparison.Ordinal);
        return output.Substring(a, (b < 0 ? output.Length : b) - a);
    }

    [Fact]
    public void BootOnlineReachesLaunchStartAndTracksTheFederationConnection()
    {
        // The CRM is ready on the answer to RefreshConfig, asked 6 s of library time (8 s of game time) after bridge init.
        string output = Harness.Play("wait 10", online: true);
        string bridge = "[Atlas] AddTrackingEvent {\"type\":106282,\"data\":{\"interaction_result\":121025}}";
        // launch_start must come after the bridge's tracking line and before the 10 s wait ends.
        Assert.Contains("[Atlas] CrmTriggerPointcut launch_start", Between(output, bridge, "waited 10 s"));
    }

    // Online push registers once the bridge is up, on the first start only (the game keeps that in its PlayerPrefs).
    // The next start's first federation checks fail: the bridge comes up on the retry, 5 s of library time later.
    [Fact]
    public void OnlinePushRegistersOnTheFirstStartOnly()
    {
        string dir = Harness.NewDataDir();
        // Exactly one output line is the push registration, not merely one containing it.
        Assert.Single(Harness.Play("wait 3", dir, online: true).Split('\n'), l => l == "[Atlas] RegisterForPushNotifications");
        // The same data folder keeps the first start's PlayerPrefs, and startChecksFail makes this
        // start's first federation checks fail.
        string next = Harness.Play("wait 10", dir, online: true, startChecksFail: true);
        // The bridge line still shows, so the missing push registration comes from the first-start
        // rule and not from a bridge that never came up.
        Assert.Contains("\"type\":106282", next);
        Assert.DoesNotContain("RegisterForPushNotifications", next);
    }

    [Fact]
    public void BootOfflineNeverReachesLaunchStartAndThrowsNothing()
    {
        string output = Harness.Play("wait 6");
        Assert.Contains("waited 6 s", output);
        Assert.DoesNotContain("launch_start", output);
        Assert.DoesNotContain("\"type\":106282", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void PauseSchedulesTheComebackNotificationsAndResumeFiresLaunchResume()
    {
        string output = Harness.Play("wait 3\npause\nresume\nwait 1", online: true);
        string paused = Between(output, "waited 3 s", "paused");
        // Only lines between the 3 s wait and the pause count; field 3 of a " | "-split
        // notification line is its delay in seconds.
        string[] delays = paused.Split('\n').Where(l => l.StartsWith("[Atlas] SendLocalNotification "))
            .Select(l => l.Split(" | ")[3]).ToArray();
        // A fresh game has no mission, daily or hourly time-out running: only the 1/3/7-day comeback reminders.
        Assert.Equal(new[] { "86400", "259200", "604800" }, delays.Take(3));   // the inactive ones; a reward due now adds more
        Assert.DoesNotContain("CrmTriggerPointcut launch_resume", paused);
        string resumed = Between(output, "paused", "resumed");
        Assert.Contains("[Atlas] CancelAllLocalNotifications", resumed);
        Assert.Contains("[Atlas] CrmTriggerPointcut launch_resume", resumed);
    }
}

// In-process: the test host boots LoopWrapper as LoopAppUnity.Boot does and pumps frames. The native stand-in's
// state is shared by the process, so these run alone and each test sets the stand-in's answers first.
[CollectionDefinition("native", DisableParallelization = true)]
public class NativeCollection { }

/// <summary>
/// Shares the "native" collection, so no test here runs alongside another using the same native
/// state.
/// </summary>
[Collection("native")]
public class NativeOnlineTests
{
    [DllImport("Atlas")] static extern void ATLAS_Test_SetRewardedAdAvailable(int available);
    [DllImport("Atlas")] static extern void ATLAS_Test_SetPurchaseAnswer(int paid);
    [DllImport("Atlas")] static extern void ATLAS_Test_SetIAPItems(string json);
    [DllImport("Atlas")] static extern void ATLAS_Test_SetRewardName(string name);

    const string Revive = "enter_section_revive_double_once";
    /// <summary>
    /// Static, so the library boots once and is reused by later test instances until something sets
    /// it back to null.
    /// </summary>
    static LoopWrapper lw;

    /// <summary>
    /// xUnit builds a new instance for each test; only the first, or the first after StartWithAnAd,
    /// boots. Every test then resets the native answers.
    /// </summary>
    public NativeOnlineTests()
    {
        if (lw == null)
        {
            // Both variables must be set before Boot for the library to see them.
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Harness.NewDataDir());
            Environment.SetEnvironmentVariable("FEDERATION_CHECK_URL", Harness.FederationUrl());
            Host.Reset();
            Type app = typeof(LoopWrapper).Assembly.GetType("GartaNix.LoopAppUnity");
            // LoopAppUnity is looked up by name, so its MonoSingleton<> Instance is reached
            // through reflection.
            object boot = typeof(MonoSingleton<>).MakeGenericType(app).GetProperty("Instance").GetValue(null);
            app.GetMethod("Boot").Invoke(boot, new object[] { 0.05f });
            lw = LoopWrapper.Instance;
            if (!lw.IsGaiaInit())   // the process's first boot: the server time, asked before Gaia is up, answers at once
            {
                bool? serverTimeOk = null;
                lw.GetServerTime((ok, time) => serverTimeOk = ok);
                // Assert.False also fails on null, so this checks that the callback ran before
                // GetServerTime returned.
                Assert.False(serverTimeOk);
            }
            // At most 15000 frames with a 5 ms sleep each, giving the CRM real time to answer.
            Pump(() => lw.IsCRMInitialized, 15000, 5);
            Assert.True(lw.IsCRMInitialized);
        }
        // The native answers outlive each test, so every test starts from no ad, unpaid purchases
        // and the default reward name.
        ATLAS_Test_SetRewardedAdAvailable(0);
        ATLAS_Test_SetPurchaseAnswer(0);
        ATLAS_Test_SetRewardName("reward");
        ATLAS_Test_SetIAPItems("{\"items\":[{\"entry_id\":\"coins_pack\",\"name\":\"Coins\"}]}");
        // A previous test may leave the game paused, since a reward waiting for its popup keeps
        // the time scale at 0.
        Time.timeScale = 1f;
        // Ten frames let callbacks still queued from an earlier test arrive before the pending
        // rewards are emptied.
        Pump(() => false, 10);
        // Empties rewards an earlier test left pending; each call must take one off, or this loop
        // never ends.
        while (lw.GetPendingReward() != null) { }
    }

    /// <summary>
    /// Runs up to `frames` frames and stops once `done` holds. `done` is checked before each frame,
    /// so a condition already true runs no frame. A sleep gives work done outside the frame loop
    /// real time.
    /// </summary>
    static void Pump(Func<bool> done, int frames = 300, int sleepMs = 0)
    {
        for (int i = 0; i < frames && !done(); i++)
        {
            Host.Frame();
            if (sleepMs > 0) Thread.Sleep(sleepMs);
        }
    }

    // The revive screen's "watch an ad" button (EnterSectionIV), asked by the game; the stand-in has an ad only when set.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RewardedAdAskedByTheGameRewardsOnlyWhenTheStandInHasAnAd(bool adAvailable)
    {
        // Must be set before Trigger, which asks for the ad.
        ATLAS_Test_SetRewardedAdAvailable(adAvailable ? 1 : 0);
        bool shown = false, rewarded = false, failed = false, finished = false;
        UnityEvent Ev(Action a) { var e = new UnityEvent(); e.AddListener(() => a()); return e; }
        GameObject go = new GameObject("ReviveAd");
        Scene.Add<GameManager>(go);
        EnterSectionIV iv = Scene.Add<EnterSectionIV>(go, "adsLocation", AdsLocation.ENTER_SECTION_REVIVE_DOUBLE_ONCE,
            "enableEvent", Ev(() => shown = true), "disableEvent", new UnityEvent(), "rewardEvent", Ev(() => rewarded = true),
            "errorEvent", Ev(() => failed = true), "finishedEvent", Ev(() => finished = true));
        iv.Trigger();
        // With no ad, all 120 frames pass and `shown` stays false.
        Pump(() => shown, 120);
        Assert.Equal(adAvailable, shown);

        iv.ShowIV();
        Pump(() => finished);
        Assert.True(finished);
        Assert.Equal(adAvailable, rewarded);
        Assert.Equal(!adAvailable, failed);
        Assert.Equal(adAvailable ? 0f : 1f, Time.timeScale);   // no ad: the game resumes; a reward waits for its popup
        UnityEngine.Object.Destroy(go);

        // An ad shown with nobody listening for its reward leaves it pending for AdsRewardManager.
        lw.TriggerIVPointcut(new LoopWrapper.AdsIvPointcutRequest(Revive, false));
        LoopWrapper.RewardInfo pending = null;
        // The lambda stores the reward it sees, so the assert below reads the one that ended the
        // pump.
        Pump(() => (pending = lw.GetPendingReward()) != null, 60);
        // With no ad, no reward is left pending; with one, it is a single unit.
        Assert.Equal(adAvailable, pending != null && pending.amount == 1);
    }

    // The whole start in this process with the stand-in's rewarded ad; the library boots again, so the next test boots its own.
    static string StartWithAnAd(string dir, string commands, bool online = false)
    {
        // Set before the session starts, so its save goes to this folder.
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", dir);
        ATLAS_Test_SetRewardedAdAvailable(1);
        var output = new System.IO.StringWriter();
        var session = new Session(output);
        session.Start();
        if (online)
        {
            LoopWrapper.Instance.ForceUpdateInternetStatus();   // the library, booted before in this process, checks again
            Pump(() => LoopWrapper.Instance.IsOnline, 2000, 5);
        }
        foreach (string c in commands.Split('\n'))
            session.Exec(c);
        // The session booted the library anew, so clearing it makes the next test's constructor
        // boot its own.
        lw = null;
        return output.ToString();
    }

    // With an ad to be had, a tackle offers the revive screen. Its ad revives the pass phase (after the ad, the pause
    // menu), and the next tackle ends the game: one revive a game. In the next game, No thanks ends it.
    [Fact]
    public void WithARewardedAdATackleOffersTheReviveOnceAGameAndNoThanksEndsIt()
    {
        string dir = RoundTests.Saved(RoundTests.AllHints + RoundTests.Inventory(0, 0));
        // One pass, then 90 s for an enemy to run through the resting ball, then the screen.
        const string Tackled = "tap\nwait 1.5\nwait 90\nshow\n";
        string[] shows = StartWithAnAd(dir, "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Buy\nwait 2.5\n" + Tackled + "click Canvas/ReviveMenu/Revive\nwait 1\n"
            + "click Canvas/PauseMenu/Resume\nwait 1\nshow\n" + Tackled + "click Canvas/ResultMenu/Replay\nwait 2.5\n" + Tackled
            + "click Canvas/ReviveMenu/NoThanks\nwait 2\nshow").Split("waited 90 s");
        Assert.Contains("Canvas/ReviveMenu/Revive [button]", shows[1]);
        Assert.Contains("Canvas/ActionMenu/HUD/Pause [button]", shows[1].Substring(shows[1].IndexOf("clicked Canvas/PauseMenu/Resume")));
        Assert.Contains("Canvas/ResultMenu/Replay [button]", shows[2]);
        Assert.DoesNotContain("Canvas/ReviveMenu", shows[2]);
        Assert.Contains("Canvas/ReviveMenu/NoThanks [button]", shows[3]);
        Assert.Contains("Canvas/ResultMenu/Replay [button]", shows[3].Substring(shows[3].IndexOf("clicked Canvas/ReviveMenu/NoThanks")));
        // Each achievement row takes two entries, a record and a synced flag, so row 22's record
        // is at index 44.
        Assert.Equal("1", RoundTests.AchievementRows(dir)[2 * 22]);     // FOOTCUP_REVIVAL_1: one revive

        // the scene's end (as at the next start) takes its objects' handlers off the game's events (pooled players too)
        Host.Reset();
        // OfType<Delegate> drops event fields with no handlers, which are null; GetInvocationList
        // then lists each handler's target.
        Assert.DoesNotContain(typeof(GameEvent).GetFields().Concat(typeof(UIEvent).GetFields()).Select(f => f.GetValue(null))
            .Append(HourlyRewardManager.HOURLY_REWARD_INFO).OfType<Delegate>().SelectMany(d => d.GetInvocationList()), d => d.Target is Goalkeeper
            or BallController or BallAppearance or BallComboDetector or BallEnemyDetector or GameCamera or PlayerController or UIManager
            or SuperProgressBar or SuperModeScreen or MainMenu or RateGameManager or FlyingCoinController or HourlyRewardMiniPopup);
    }

    // A keeper's dive at a shot below his height of 4 ends, and he lands 5 beyond the dive (Goalkeeper.Jumping).
    [Fact]
    public void AKeepersDiveAtALowShotEndsInItsLanding()
    {
        GameObject ball = new GameObject("Ball") { tag = "Ball" }, gk = new GameObject("Keeper"), reticle = new GameObject("Reticle") { tag = "Reticle" };
        ball.transform.position = new Vector3(0, 1, 40);
        // At 30 a second from z 40, the ball reaches the keeper at z 58 in (58 − 40) / 30 = 0.6 s.
        Scene.Add<Rigidbody>(ball).velocity = new Vector3(0, 0, 30);
        gk.transform.position = new Vector3(0, 4, 58);
        // The keeper stays inactive while its components and animator field are set, so Unity runs
        // their Awake only on SetActive(true).
        gk.SetActive(false);
        Scene.Add<GameSetting>(gk);
        Scene.Add<Goalkeeper>(gk, "animator", Scene.Add<Animator>(new GameObject("Model")));
        gk.SetActive(true);
        GameEvent.GK_START_JUMP.Raise();
        Pump(() => false, 30);
        // The landing moves him 5 along x and keeps his height and depth.
        Assert.Equal(new Vector3(5, 4, 58), gk.transform.position);
        foreach (GameObject g in new[] { ball, gk, reticle }) UnityEngine.Object.Destroy(g);
    }

    // The character shop asks for its ad when shown and after each ad: three ads unlock "Collector" and select it, for no coins.
    // The time runs again after them: the hourly draw (only gold left to draw) ends with its popup, whose OK pays.
    [Fact]
    public void ThreeWatchedAdsUnlockAShopItemAndSelectIt()
    {
        // Every character but char_03 is owned, and all 12 kits, 6 balls and 5 celebrations, so
        // the hourly draw has only gold left to give.
        string dir = RoundTests.Saved(RoundTests.AllHints + RoundTests.Inventory(0, 0).Replace("\"char_00\"]", "\"char_00\",\"char_01\",\"char_02\",\"char_04\",\"char_05\"]")
            .Replace("\"kit_00\"]", RoundTests.Owned("kit", 12) + "]").Replace("\"ball_00\"]", RoundTests.Owned("ball", 6) + "]").Replace("\"celeb_00\"]", RoundTests.Owned("celeb", 5) + "]"));
        string output = StartWithAnAd(dir, "wait 2\nclick Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Prev\nclick Canvas/ShopMenu/CharacterShop/Prev\nwait 1\nshow\n"
            + string.Concat(Enumerable.Repeat("click Canvas/ShopMenu/CharacterShop/WatchAds\nwait 1\n", 3)) + "show\n"
            + "click Canvas/ShopMenu/Back\nclick Canvas/MainMenu/HourlyClaim\nwait 5\nshow\nclick Canvas/Popups/Reward/OK\nwait 3", true);
        Assert.Contains("Canvas/ShopMenu/CharacterShop/WatchAds [button]", output);
        // Split gives one more piece than there are matches: three pieces past the first mean
        // three clicks.
        Assert.Equal(3, output.Split("clicked Canvas/ShopMenu/CharacterShop/WatchAds").Length - 1);
        // After the third ad, the Buy button reads Play, so the character is owned.
        Assert.Contains("Canvas/ShopMenu/CharacterShop/Buy/Play/UI_PLAY: \"Play\"", output.Substring(output.LastIndexOf("waited 1 s")));
        Assert.Contains("Canvas/Popups/Reward/Message: \"You got", output.Substring(output.LastIndexOf("waited 5 s")));
        // TotalCoin must start with a nonzero digit: the drawn gold was paid by the popup's OK.
        Assert.Matches("\\{\"Selection\":\\{\"Character\":\"char_03\",\"Kit\":\"kit_00\",\"Ball\":\"ball_00\",\"Celeb\":\"celeb_00\"\\},\"HighScore\":0,\"TotalCoin\":[1-9]",
            RoundTests.SaveOf(dir));
    }

    // The main menu's lucky draw, paid by an ad: the cutscene runs, pays what it drew and the main menu comes back.
    [Fact]
    public void TheMainMenusLuckyDrawRunsAfterItsAd()
    {
        string dir = RoundTests.Saved(RoundTests.AllHints + RoundTests.Inventory(0, 0));
        string output = StartWithAnAd(dir, "wait 2\nclick Canvas/MainMenu/LuckyDraw\nwait 5\nclick Canvas/Popups/Reward/OK\nwait 3\nshow");
        Assert.Contains("clicked Canvas/MainMenu/LuckyDraw", output);
        Assert.Contains("Canvas/MainMenu/Play [button]", output.Substring(output.LastIndexOf("waited")));
        string save = RoundTests.SaveOf(dir);
        Assert.Contains("\"RewardCoinBag\":0", save);                              // drawn gold reached the total with its popup's OK
        Assert.Matches("\"TotalCoin\":[1-9]|\"unlocked\\w+\":\\[[^\\]]*,", save);     // coins, or a second item of a kind
    }

    // An ads listener that registers the next one from inside its first ad callback.
    public class ChainListener : System.Reflection.DispatchProxy
    {
        public static atlas.AdsManager.IAdsListener next;
        protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
        {
            // Only the first callback registers `next`, since it is cleared at once, so the second
            // listener is added while the first ad callback runs.
            if (next != null) atlas.AdsManager.RegisterAdListener(next);
            next = null;
            // Every listener method gets null back, which only void methods can ignore.
            return null;
        }
    }

    // A ticket reward the library leaves pending is paid by AdsRewardManager into the coin bag (saved), with its popup,
    // while another ads listener registers one more from inside its callback.
    [Fact]
    public void APendingTicketRewardPaysIntoTheCoinBag()
    {
        ATLAS_Test_SetRewardedAdAvailable(1);
        ATLAS_Test_SetRewardName("mainmenu_ticket");
        var chain = new[] { ChainListener.Create<atlas.AdsManager.IAdsListener, ChainListener>(), ChainListener.Create<atlas.AdsManager.IAdsListener, ChainListener>() };
        ChainListener.next = chain[1];
        atlas.AdsManager.RegisterAdListener(chain[0]);
        int shown = 0;
        // The popup records the amount and never calls `ok`.
        Action<int, Action> popup = (amount, ok) => shown = amount;
        UIEvent.UI_SHOW_REWARD_POPUP += popup;
        GameObject go = new GameObject("Rewards");
        Scene.Add<GameSetting>(go);
        Scene.Add<InventoryManager>(go);
        Scene.Add<AdsRewardManager>(go);
        lw.TriggerIVPointcut(new LoopWrapper.AdsIvPointcutRequest(Revive, false));
        Pump(() => shown > 0, 60);
        // Listeners and the popup handler come off before the asserts, so a failed assert leaves
        // nothing registered for the next test.
        foreach (var listener in chain) atlas.AdsManager.UnregisterAdListener(listener);
        UIEvent.UI_SHOW_REWARD_POPUP -= popup;
        UnityEngine.Object.Destroy(go);
        Assert.Equal(4, shown);
        Assert.Contains("\"RewardCoinBag\":4", System.IO.File.ReadAllText(System.IO.Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_PATH"), "badass.sav")));
    }

    [Fact]
    public void PurchasesAreUnpaidUnlessTheStandInAnswersPaid()
    {
        string item = null; int result = -1;
        lw.RegisterIAPTransactionCompletedCallback((id, r, message) => { item = id; result = r; });
        Assert.False(lw.BuyItem("coins_pack"));   // before the items are loaded
        Assert.Contains(lw.GetItems(), i => i.entry_id == "coins_pack");
        Assert.False(lw.BuyItem("no_such_item"));

        Assert.True(lw.BuyItem("coins_pack"));
        Pump(() => item != null);
        Assert.Equal("coins_pack", item);
        // A nonzero result means the purchase was not paid; 0 means paid.
        Assert.NotEqual(0, result);

        // This answer holds until the next test's constructor sets it back to 0.
        ATLAS_Test_SetPurchaseAnswer(1);
        item = null;
        Assert.True(lw.BuyItem("coins_pack"));
        Pump(() => item != null);
        Assert.Equal(0, result);
    }

    [Fact]
    public void GameServiceLoginLeaderboardAndAchievementsTakeTheNotLoggedInBranch()
    {
        bool? connected = null;
        lw.LogInGameService((code, ok, message) => connected = ok);
        Pump(() => connected != null);
        Assert.False(connected);
        Assert.False(lw.IsGameServiceLoggedIn());

        var codes = new System.Collections.Generic.List<LoopWrapper.SocialResultCode>();
        lw.PostGameServiceLeaderboardScore(LoopWrapper.LeaderboardID, 10, codes.Add);
        lw.ShowAllGameServiceLeaderboards(codes.Add);
        Assert.All(codes, c => Assert.Equal(LoopWrapper.SocialResultCode.NOT_LOGGED_IN, c));
        // Both results are counted with no frame pumped, so both callbacks ran before their calls
        // returned.
        Assert.Equal(2, codes.Count);

        AchievementRow achievement = new AchievementRow("score_10", 10, "gc.score_10", "gp.score_10", 10);
        achievement.NotifyToServer();
        Pump(() => false, 10);
        Assert.False(achievement.IsSyncedServer);
    }

    // Coppa reads the age and country of the saved user profile (as left by a previous session).
    [Theory]
    [InlineData(10u, "FR", "BLOCKED")]
    [InlineData(10u, "US", "COPPA")]
    [InlineData(0u, "US", "SHOW_AGEGATE")]
    [InlineData(18u, "FR", "NORMAL")]
    public void CoppaFlowFollowsTheProfilesAgeAndCountry(uint age, string country, string flow)
    {
        // The saved age is always 0; only SetAge below gives one, so age 0 leaves it unset.
        lw.SaveFileUnSafe("UserProfile.dat", "{\"age\":0,\"gender\":0,\"username\":\"\",\"isAgeSentToSeshat\":false,\"country\":\""
            + country + "\",\"birthday\":\"\",\"bestScore\":0}");
        Assert.Equal(LoopWrapper.ACTION_RESULT.SUCCESSFUL, lw.SetGender(LoopWrapper.Gender.DECLINED));   // reloads the profile
        if (age > 0) Assert.Equal(LoopWrapper.ACTION_RESULT.SUCCESSFUL, lw.SetAge(age));
        Assert.Equal(country, lw.GetCountryCode());

        // Coppa is looked up by name and GetCoppaFlow called through reflection.
        object coppa = typeof(LoopWrapper).Assembly.GetType("GartaNix.Coppa").GetMethod("GetCoppaFlow").Invoke(null, null);
        Assert.Equal(flow, coppa.ToString());
        Assert.Equal(flow == "BLOCKED" || flow == "SHOW_AGEGATE", lw.ShouldShowAgeGate());
    }

    // Public calls nothing in the game makes: each reaches the stand-in and gets its (empty or failed) answer.
    [Fact]
    public void CallsWithNoGameCallerGetTheStandInsAnswer()
    {
        bool? fbConnected = null, serverTimeOk = null;
        LoopWrapper.SocialResultCode? pictureShare = null;
        var shares = new System.Collections.Generic.List<LoopWrapper.SocialResultCode>();
        var boards = new System.Collections.Generic.List<LoopWrapper.LBResultCode>();
        lw.LogInFacebook((code, ok, message) => fbConnected = ok);
        // Checked with no frame pumped, so the refusal is immediate.
        lw.FacebookShare("I scored!", "Football", "", "Game", shares.Add);           // no picture: refused at once
        Assert.Equal(new[] { LoopWrapper.SocialResultCode.FAILED }, shares);
        lw.FacebookShare("I scored!", "Football", "goal.png", "Game", c => pictureShare = c);   // the picture's URL, then the post
        lw.ShowPrivacyPolicy(); lw.ShowEULA(); lw.ShowTermsOfUse(); lw.ShowCustomerCare();
        lw.ShowCustomURL("http://game.example/help", true);
        lw.ShowGameReview(true); lw.ShowGameUpdateVersion(false); lw.ShowFacebookPage(true);
        lw.ShowIGP();
        lw.RequestStoragePermission(); lw.RequestMicrophonePermission();
        lw.NativeShare("body", "subject", "http://game.example", "", "text/plain", true, "Share");
        lw.GetServerTime((ok, time) => serverTimeOk = ok);
        lw.RegisterGetLeaderboardCallback((result, data) => boards.Add(result));
        lw.GetTopLeaderboard(); lw.GetAroundMeLeaderboard(); lw.PostScoreToLeaderboard(10);
        Pump(() => pictureShare != null);

        Assert.False(fbConnected);
        Assert.False(lw.IsFacebookLoggedIn());
        Assert.Equal(LoopWrapper.SocialResultCode.FAILED, pictureShare);
        Assert.False(serverTimeOk);
        // Three leaderboard calls give two answers: PostScoreToLeaderboard adds none through this
        // callback.
        Assert.Equal(new[] { LoopWrapper.LBResultCode.FAIL_INTERNAL_ERROR, LoopWrapper.LBResultCode.FAIL_INTERNAL_ERROR }, boards);
        Assert.Equal("", lw.GetDataCenter());
        Assert.True(lw.IsMicrophonePermissionEnabled());
        Assert.Empty(lw.OfflineItems);                                                  // the stand-in's empty store
        Assert.Equal(LoopWrapper.Language.LanguageCode.Korean, LoopWrapper.Language.GetLanguageCode("kr"));
        Assert.Equal(LoopWrapper.Language.LanguageCode.Chinese, LoopWrapper.Language.GetLanguageCode("cn"));
    }
}
