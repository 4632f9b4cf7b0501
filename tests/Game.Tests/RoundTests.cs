/*
 * Drives whole rounds through Harness.Play: each test builds a text script of clicks, taps, waits
 * and shows, runs it (optionally against a data folder seeded with a save), then asserts on the
 * printed UI tree, the logged events and the save left behind. Start gets from the main menu into
 * a game, and Passes and PassesWithGaps append tap-then-wait pairs. Saved, Inventory and Stage
 * build the semicolon-joined save, which SaveOf and AchievementRows read back after the run. The
 * internal helpers are shared with ShopTests.
 */
using System.IO;
using System.Linq;
using Xunit;

// A round through the start: the shop's Play, passes, the shot, stage clear, failure, result screen, tutorial, pause.
public class RoundTests
{
    /// <summary>
    /// Clicking Buy on the character shop starts the game, and the 2.5 s wait lets the stage
    /// transition finish so the next tap lands in the pass phase.
    /// </summary>
    const string Start = "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Buy\nwait 2.5\n";
    /// <summary>
    /// Every tutorial step from 0 to 8 is marked and the welcome gift is set, so rounds on this
    /// save run without hint stops or the gift popup. Stage and Inventory fragments start with
    /// their own ';' and can be appended to it.
    /// </summary>
    internal const string AllHints = "Tutorial={\"tutorialStepList\":[0,1,2,3,4,5,6,7,8]};WelcomeGift=1";

    /// <summary>
    /// Each pass gets the same gap; for example, Passes(9) gives nine "tap / wait 1.5" pairs, 13.5
    /// s of passing.
    /// </summary>
    static string Passes(int n, double gap = 1.5)
    {
        return PassesWithGaps(Enumerable.Repeat(gap, n).ToArray());
    }

    static string PassesWithGaps(params double[] gaps)
    {
        // InvariantCulture keeps the decimal point a '.' on any machine locale, so a gap of 1.5
        // never reaches the script as "1,5".
        return string.Concat(gaps.Select(g => "tap\nwait " + g.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n"));
    }

    // A data folder holding a save (SaveMgr's "key=value;..." file).
    internal static string Saved(string save)
    {
        // The folder is new for each call, so runs never share a save unless a test passes the
        // same folder again.
        string dir = Harness.NewDataDir();
        File.WriteAllText(Path.Combine(dir, "badass.sav"), save);
        return dir;
    }

    // The quoted ids kind_00 … of the first count items of a kind, as a save lists them.
    internal static string Owned(string kind, int count)
    {
        // For example, Owned("kit", 3) gives "kit_00","kit_01","kit_02"; the "00" format pads each
        // index to two digits.
        return string.Join(",", Enumerable.Range(0, count).Select(i => "\"" + kind + "_" + i.ToString("00") + "\""));
    }

    internal static string Inventory(int highScore, int coins)
    {
        // Selects the _00 item of every kind and owns only those, with the high score and coin
        // total taken from the arguments; the leading ';' lets it follow AllHints.
        return ";Inventory={\"Selection\":{\"Character\":\"char_00\",\"Kit\":\"kit_00\",\"Ball\":\"ball_00\",\"Celeb\":\"celeb_00\"},\"HighScore\":" + highScore
            + ",\"TotalCoin\":" + coins + ",\"unlockedChars\":[\"char_00\"],\"unlockedKits\":[\"kit_00\"],\"unlockedBalls\":[\"ball_00\"],\"unlockedCelebs\":[\"celeb_00\"]}";
    }

    static string Stage(int stage)
    {
        // The stage id is zero-based: Stage(3) is the fourth match, and a fresh save at 0 shows
        // "Match 1".
        return ";Stage={\"currentStageId\":" + stage + ",\"currentLoopID\":0,\"isTrophyPostedToLb\":false}";
    }

    internal static string SaveOf(string dir)
    {
        return File.ReadAllText(Path.Combine(dir, "badass.sav"));
    }

    // The saved achievement rows: record and synced flag of each, in the DB's order.
    internal static string[] AchievementRows(string dir)
    {
        // Takes everything after "Achievement=" up to the next ';' and splits it on commas. With
        // two values per achievement, the record of entry k is at index 2*k and its synced flag at
        // 2*k+1.
        return System.Text.RegularExpressions.Regex.Match(SaveOf(dir), "Achievement=([^;]*)").Groups[1].Value.Split(',');
    }

    [Fact]
    public void PlayShowsTheStageThenThePassPhaseAndAdvancesThePlayMission()
    {
        // The first show at 0.5 s catches the transition's cup and match labels; the second, 2 s
        // later, catches the HUD with its Pause button.
        string output = Harness.Play("click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Buy\nwait 0.5\nshow\nwait 2\nshow");
        Assert.Contains("Canvas/ActionMenu/HUD/MissionBanner/Progress: \"1/3\"", output);
        Assert.Contains("Canvas/Transition/Container/Cup: \"Cup #1\"", output);
        Assert.Contains("Canvas/Transition/Container/Level: \"Group stage - Match 1\"", output);
        Assert.Contains("Canvas/ActionMenu/HUD/Pause [button]", output);
        // Splitting on the label path counts its occurrences, and only one of the two shows may
        // still hold the transition.
        Assert.Equal(1, output.Split("Canvas/Transition/Container/Level").Length - 1);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void ATackleEndsTheRoundOnTheResultScreenWithItsScoreAndCoin()
    {
        // the first pass reaches a lit head coin; then an enemy runs through the resting ball
        string dir = Harness.NewDataDir();
        // No save is seeded, so the round runs with hints on and records step 0 of the tutorial.
        // The 90 s wait gives the enemy time to tackle.
        string output = Harness.Play(Start + "tap\nwait 1.5\nwait 90\nshow", dir);
        Assert.Contains("Canvas/ResultMenu/HighScore: \"1\"", output);
        Assert.Contains("Canvas/ResultMenu/Coins: \"1\"", output);
        Assert.Contains("\"soft_currency1_earned\":1", output);
        Assert.DoesNotContain("Canvas/ResultMenu/Share", output);
        Assert.Contains("\"tutorialStepList\":[0]", SaveOf(dir));
        // the game's 7 rivals: none in the colour of the player's kit_00 (kit_05 shares it)
        string[] rivals = System.Text.RegularExpressions.Regex.Match(SaveOf(dir), "\"enemyCountries\":\\[([^\\]]*)\\]").Groups[1].Value.Split(',');
        // Seven distinct values means no rival repeats.
        Assert.Equal(7, rivals.Distinct().Count());
        Assert.DoesNotContain("\"kit_00\"", rivals);
        Assert.DoesNotContain("\"kit_05\"", rivals);
    }

    [Fact]
    public void PassesThroughEnemyCirclesScoreCombos()
    {
        // enemies reach the players after the first wait; two passes cross an enemy's circle: 2 points each instead of 1
        // then a game with none: the tracker's export keeps the first game's combos in its row
        string dir = Saved(AllHints);
        // The gaps are tuned to the enemy paths, so changing one can move a pass in or out of a
        // circle. The Replay round taps once and waits for the tackle. The cheat panel's
        // ExportJson then writes Share/Report.json into the data folder.
        string output = Harness.Play(Start + "wait 16\n" + PassesWithGaps(1.5, 2, 1.5, 0.5, 1.5, 1, 1.5, 1.5) + "tap\nwait 7\nshow\n"
            + "click Canvas/ResultMenu/Replay\nwait 2.5\ntap\nwait 90\nclick Canvas/Cheat/Open\nclick Canvas/Cheat/DebugPanel/Tracker/ExportJson", dir);
        Assert.Contains("\"combo_count1\":2", output);
        Assert.Contains("Canvas/ResultMenu/HighScore: \"10\"", output);
        Assert.Contains("\"comboCount\":[2,0,0,0,0]", File.ReadAllText(Path.Combine(dir, "Share", "Report.json")));

        // a game that ends on a tackle with a combo running counts that combo once in its end event
        string running = Harness.Play(Start + "wait 10\n" + PassesWithGaps(0.1, 0.633, 0.1, 0.633, 1.5, 1.5, 1.5, 1.5, 1.5) + "wait 45", Saved(AllHints));
        Assert.Contains("\"combo_count2\":1", running);
    }

    [Fact]
    public void TheFirstGoalOnANewSaveStopsForTheShotHintsAndGivesTheWelcomeGift()
    {
        string dir = Harness.NewDataDir();
        // After nine passes and a 1 s delay the shot is taken on a fresh save, and play halts on
        // the NEW_SHOOTING_PART2 hint until it is clicked. The reward popup's OK then leads to the
        // next match.
        string output = Harness.Play(Start + Passes(9) + "wait 1\ntap\nwait 1\nwait 3\nshow\nclick Canvas/Tutorial/NEW_SHOOTING_PART2\nwait 1\nshow\nwait 5\nshow\n"
            + "click Canvas/Popups/Reward/OK\nwait 0.5\nshow", dir);
        Assert.Contains("Canvas/Tutorial/NEW_SHOOTING_PART2 [button]", output);
        // Only the output before the hint click is searched, which shows the goal waits for that
        // click.
        Assert.DoesNotContain("GoalText: \"Goal\"", output.Substring(0, output.IndexOf("clicked Canvas/Tutorial/NEW_SHOOTING_PART2")));
        Assert.Contains("Canvas/ActionMenu/HUD/GoalText: \"Goal\"", output);
        Assert.Contains("Canvas/Popups/Reward/Title: \"Welcome gift\"", output);
        Assert.Contains("Canvas/ActionMenu/HUD/Coins: \"101\"", output);
        Assert.Contains("Canvas/Transition/Container/Level: \"Group stage - Match 2\"", output);
        Assert.Contains("Stage={\"currentStageId\":1", SaveOf(dir));
    }

    [Fact]
    public void AnEarlyShotScoresAndALateOneGoesWide()
    {
        string goalDir = Saved(AllHints);
        // Shooting straight after the ninth pass scores and moves the save to stage 1.
        string goal = Harness.Play(Start + Passes(9) + "tap\nwait 7\nshow", goalDir);
        Assert.Contains("Canvas/ActionMenu/HUD/GoalText: \"Goal\"", goal);
        Assert.DoesNotContain("Welcome gift", goal);
        Assert.Contains("Stage={\"currentStageId\":1", SaveOf(goalDir));

        string missDir = Saved(AllHints);
        // One extra second before the shot makes it miss. The round fails with the nine passes as
        // its score, and the stage stays at 0.
        string miss = Harness.Play(Start + Passes(9) + "wait 1\ntap\nwait 5\nshow", missDir);
        Assert.DoesNotContain("GoalText: \"Goal\"", miss);
        Assert.Contains("Canvas/ResultMenu/HighScore: \"9\"", miss);
        Assert.Contains("Stage={\"currentStageId\":0", SaveOf(missDir));
    }

    [Theory]
    [InlineData(0.6)]   // the reticle on the right post
    [InlineData(5)]     // the reticle back in front of the keeper, who catches the ball
    public void AShotOffThePostOrCaughtFailsTheRoundOnceTheShotsTimelineEnds(double wait)
    {
        string dir = Saved(AllHints);
        string output = Harness.Play(Start + Passes(9) + "wait " + wait.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\ntap\nwait 2\nshow\nwait 4\nshow", dir);
        // Each segment after a "waited" marker holds what followed that wait. The last-but-one
        // segment is the show 2 s after the shot, with no result screen yet; the last is the show
        // 4 s later.
        string[] shows = output.Split("waited");
        Assert.DoesNotContain("Canvas/ResultMenu", shows[shows.Length - 2]);
        Assert.Contains("Canvas/ResultMenu/HighScore: \"9\"", shows[shows.Length - 1]);
        Assert.Contains("Stage={\"currentStageId\":0", SaveOf(dir));
    }

    [Fact]
    public void AGoalsCelebrationTakesTheScreenshotThatTheResultScreenShares()
    {
        string dir = Saved(AllHints);
        string output = Harness.Play(Start + Passes(9) + "tap\nwait 7\nwait 90\nshow\nclick Canvas/ResultMenu/Share", dir);
        Assert.Contains("Canvas/ResultMenu/Share [button]", output);
        // The share call is logged with the screenshot path under the data folder's Share
        // directory and the image/jpeg type.
        Assert.Contains("[Atlas] NativeShare  |  |  | " + Path.Combine(dir, "Share", "lastResult.jpg") + " | image/jpeg", output);
        Assert.True(File.Exists(Path.Combine(dir, "Share", "lastResult.jpg")));
    }

    [Fact]
    public void FourBottlesInAPassPhaseStartSuperMode()
    {
        // from the fourth stage bottles come down the pitch; these passes meet four of them
        string dir = Saved(AllHints + Stage(3));
        string output = Harness.Play(Start + PassesWithGaps(1.5, 1, 2.5, 2.5, 1.5, 1, 2.5, 2, 2, 1.5, 1) + "tap\nwait 7", dir);
        Assert.Contains("\"super_collectibles\":4", output);
        Assert.Equal("1", AchievementRows(dir)[2 * 12]);          // FOOTCUP_FULFILLSUPER_1: super mode started once
    }

    [Fact]
    public void ClearingTheLastStageGivesTheCupRewardAndGoesHome()
    {
        string dir = Saved(AllHints + Stage(6));
        // Stage 6 is the cup's last match: 15 passes at 0.6 s, then a 0.9 s delay before a scoring
        // shot. Clearing it pays 200 coins, returns currentStageId to 0 and raises currentLoopID
        // to 1, which the menu shows as cup #2.
        string output = Harness.Play(Start + Passes(15, 0.6) + "wait 0.9\ntap\nwait 6\nshow\nclick Canvas/Popups/Reward/OK\nwait 3\nshow", dir);
        Assert.Contains("Canvas/Popups/Reward/Message: \"You got 200 coins!\"", output);
        Assert.Contains("Canvas/MainMenu/Cup: \"#2\"", output);
        Assert.Contains("Canvas/MainMenu/HighScore: \"30\"", output);
        string save = SaveOf(dir);
        Assert.Contains("Stage={\"currentStageId\":0,\"currentLoopID\":1", save);
        Assert.Contains("\"RewardCoinBag\":0", save);
    }

    [Fact]
    public void AHighScoreIsKeptUnlessBeatenAndTheShopButtonShowsWhenAnItemIsAffordable()
    {
        string dir = Saved(AllHints + Inventory(1000, 5000));
        // With 5000 coins some shop item is affordable, so the result screen offers Shop. The
        // saved 1000 high score survives this 9-point round.
        string output = Harness.Play(Start + Passes(9) + "wait 1\ntap\nwait 5\nshow", dir);
        Assert.Contains("Canvas/ResultMenu/HighScore: \"1000\"", output);
        Assert.Contains("Canvas/ResultMenu/Shop [button]", output);
        Assert.Contains("\"HighScore\":1000", SaveOf(dir));

        string beaten = Saved(AllHints + Inventory(5, 0));
        Harness.Play(Start + Passes(9) + "wait 1\ntap\nwait 5", beaten);
        // Here the 9-point round beats the saved 5 and replaces it.
        Assert.Contains("\"HighScore\":9", SaveOf(beaten));
    }

    [Fact]
    public void ResultScreenShopAndHomeButtonsLeaveIt()
    {
        string output = Harness.Play(Start + Passes(9) + "wait 1\ntap\nwait 5\nclick Canvas/ResultMenu/Home\nshow", Saved(AllHints + Inventory(0, 5000)));
        Assert.Contains("clicked Canvas/ResultMenu/Home", output);
        Assert.Contains("Canvas/MainMenu/Play [button]", output);
        // Only the text after the last "clicked" marker, the Home click, is checked.
        Assert.DoesNotContain("Canvas/ResultMenu/Home [button]", output.Substring(output.LastIndexOf("clicked")));
        output = Harness.Play(Start + Passes(9) + "wait 1\ntap\nwait 5\nclick Canvas/ResultMenu/Shop\nshow", Saved(AllHints + Inventory(0, 5000)));
        Assert.Contains("Canvas/ShopMenu/CharacterShop/Title: \"Rookie\"", output);
    }

    [Fact]
    public void PauseFromTheAppOrTheButtonResumesOrGoesHome()
    {
        string output = Harness.Play(Start + "tap\nwait 1\npause\nshow\nclick Canvas/PauseMenu/Resume\nwait 1\nshow\nclick Canvas/ActionMenu/HUD/Pause\n"
            + "click Canvas/PauseMenu/Home\nwait 1\nshow");
        // Each "clicked" marker starts a segment. parts[^4] follows the Buy click and holds the
        // app pause, parts[^3] follows Resume, and parts[^1] follows the pause menu's Home.
        string[] parts = output.Split("clicked");
        Assert.Contains("Canvas/PauseMenu/Resume [button]", parts[parts.Length - 4]);
        Assert.DoesNotContain("Canvas/PauseMenu/Resume [button]", parts[parts.Length - 3]);
        Assert.Contains("Canvas/MainMenu/Play [button]", parts[parts.Length - 1]);
        Assert.DoesNotContain("Canvas/ActionMenu", parts[parts.Length - 1]);

        // home while the first pass's hint shows: the next game's first pass saves that hint alone
        string dir = Harness.NewDataDir();
        // The first game goes home from the HUD before any pass, so its hint is never saved; only
        // the second game's first pass records step 0.
        Harness.Play(Start + "click Canvas/ActionMenu/HUD/Pause\nclick Canvas/PauseMenu/Home\n" + Start + "tap\nwait 1.5", dir);
        Assert.Contains("\"tutorialStepList\":[0]}", SaveOf(dir));
    }
}
