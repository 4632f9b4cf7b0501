/*
 * Drives the game as a separate process through Harness.Play, feeding text commands (wait, click
 * on a canvas path, show, tap, key) and checking the printed lines and the files left in the data
 * directory. Several tests play twice into one directory, so the second start reads what the first
 * one saved. Others build a save first with RoundTests.Saved and read it back through
 * RoundTests.AchievementRows or SaveOf after the process ends. The Skip, Cooldown and Reenter
 * strings script the cheat panel's mission tools. RateAfterGameOversTests plays three whole games
 * in one start and splits the output at each return home.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// Missions, achievements, the rate popup, the cheat tools, the save, the main menu's questions and the sound toggles.
public class MetaTests
{
    /// <summary>
    /// Both clicks need the cheat panel already opened by Canvas/Cheat/Open; Cooldown is what lets
    /// the next mission appear.
    /// </summary>
    const string Skip = "click Canvas/Cheat/DebugPanel/Missions/SkipMission\n", Cooldown = "click Canvas/Cheat/DebugPanel/Missions/SkipCooldown\n";
    /// <summary>
    /// The tests expect the reward popup only after this trip to the shop and back, so Reenter
    /// comes before any click on its OK.
    /// </summary>
    const string Reenter = "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/Back\n";

    [Fact]
    public void ASkippedMissionPaysShowsItsRewardAndTheNextOneComesAfterTheCooldownAndIsSaved()
    {
        // One directory for both starts, so the second start sees the first start's coins and
        // mission.
        string dir = Harness.NewDataDir();
        string output = Harness.Play("wait 2\nshow\nclick Canvas/Cheat/Open\n" + Skip + Reenter + "show\nclick Canvas/Popups/Reward/OK\nclick Canvas/Popups/RateGame/No\n"
            + Cooldown + "wait 1\nshow", dir);
        Assert.Contains("Canvas/MainMenu/MissionPanel/Mission/Description: \"Play 3 games\"", output);
        Assert.Contains("Canvas/Popups/Reward/Message: \"You got 20 coins!\"", output);
        Assert.Contains("Canvas/MainMenu/MissionPanel/TimeOut/Time: \"2h 59m\"", output);
        Assert.Contains("Canvas/MainMenu/MissionPanel/Mission/Description: \"Dodge 20 defenders\"", output);
        // A new process: the 20 coins and the next mission at 0/20 can only come from the save.
        output = Harness.Play("wait 2\nshow", dir);
        Assert.Contains("Canvas/MainMenu/Coins: \"20\"", output);
        Assert.Contains("Canvas/MainMenu/MissionPanel/Mission/Progress: \"0/20\"", output);
    }

    [Fact]
    public void AnUnlockedKitAdvancesTheAchievementWhichStaysUnsyncedWhenNotLoggedIn()
    {
        string dir = Harness.NewDataDir();
        Harness.Play(ShopTests.EarnBySkippingMissions(8) + "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/Kits\nclick Canvas/ShopMenu/KitShop/Gacha\n"
            + "click Canvas/ShopMenu/KitShop/Buy\nclick Canvas/ShopMenu/KitShop/Next\nclick Canvas/ShopMenu/KitShop/Next", dir);
        // The rows come in pairs, a count and then a synced flag, so 60 rows hold 30 achievements
        // and index 2*15 is the sixteenth one's count.
        string[] rows = RoundTests.AchievementRows(dir);
        Assert.Equal(60, rows.Length);
        Assert.Equal("1", rows[2 * 15]);          // FOOTCUP_UNLOCKKIT_1, target 1
        Assert.Equal("False", rows[2 * 15 + 1]);
    }

    // The counts of a game over and of bought characters come after the game's own saves: the app saves them when it quits.
    [Fact]
    public void AGameOverAndTwoBoughtCharactersAreCountedInTheSaveWhenTheAppQuits()
    {
        string dir = RoundTests.Saved(RoundTests.AllHints + RoundTests.Inventory(0, 5000));
        // The 90 s wait after the tap lets the round reach its game over before Home; each Next
        // moves the shop one character along before a Buy.
        Harness.Play("click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Buy\nwait 2.5\ntap\nwait 90\nclick Canvas/ResultMenu/Home\nwait 1\n"
            + "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Next\nclick Canvas/ShopMenu/CharacterShop/Next\nclick Canvas/ShopMenu/CharacterShop/Buy\n"
            + "click Canvas/ShopMenu/CharacterShop/Next\nclick Canvas/ShopMenu/CharacterShop/Buy", dir);
        // Read after the process has ended, because the counts are only written when the app
        // quits.
        string[] rows = RoundTests.AchievementRows(dir);
        Assert.Equal("1", rows[0]);            // FOOTCUP_GAMES_1
        Assert.Equal("2", rows[2 * 18]);       // FOOTCUP_UNLOCKCHAR_1
    }

    [Fact]
    public void TheRatePopupYesOpensTheReviewOnceAndNoAsksLater()
    {
        // The trailing show prints whatever popup follows the reward, so the rate popup is listed
        // if it is asked.
        string reward = Skip + Reenter + "click Canvas/Popups/Reward/OK\nshow\n";
        string dir = Harness.NewDataDir();
        string output = Harness.Play("wait 2\nclick Canvas/Cheat/Open\n" + reward + "click Canvas/Popups/RateGame/Yes\n" + Cooldown + reward, dir);
        // After Yes, the second reward does not ask again, so the Yes button is listed exactly
        // once.
        Assert.Single(Regex.Matches(output, "Canvas/Popups/RateGame/Yes \\[button\\]"));
        Assert.Contains("[Atlas] ShowGameReview 1", output);
        Assert.Contains("\"rate_options\":117640", output);

        // rated under an earlier version of the game: a new version asks again
        string prefs = Path.Combine(dir, "playerprefs.json");
        // Only the string pref under "strings" is changed; the rest of the stored prefs is written
        // back as read.
        var store = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(prefs));
        store["strings"]["RATEGAME_version"] = "0.9";
        File.WriteAllText(prefs, store.ToJsonString());
        Assert.Contains("Canvas/Popups/RateGame/Yes [button]", Harness.Play("wait 2\nclick Canvas/Cheat/Open\n" + Cooldown + reward, dir));

        // A fresh directory with nothing rated: No only postpones, so both rewards list the popup.
        output = Harness.Play("wait 2\nclick Canvas/Cheat/Open\n" + reward + "click Canvas/Popups/RateGame/No\n" + Cooldown + reward);
        Assert.Equal(2, Regex.Matches(output, "Canvas/Popups/RateGame/Yes \\[button\\]").Count);
        Assert.DoesNotContain("ShowGameReview", output);
    }

    [Fact]
    public void TheCheatToolsListOneFlagPerKitExportTheTrackerAndResetTheTutorial()
    {
        string dir = Harness.NewDataDir();
        // The click on Flag(Clone) picks the first flag the panel lists; the Skip after it saves
        // the choice.
        string output = Harness.Play("wait 2\nclick Canvas/Cheat/Open\nshow\nclick Canvas/Cheat/DebugPanel/Opponent/Flag(Clone)\n" + Skip
            + "click Canvas/Cheat/DebugPanel/Tracker/ExportJson\nclick Canvas/Cheat/DebugPanel/Tracker/ExportCsv\nclick Canvas/Cheat/DebugPanel/Tracker/Clear", dir);
        // One listed button per flag; the test name ties these 12 to one flag per kit.
        Assert.Equal(12, Regex.Matches(output, "Canvas/Cheat/DebugPanel/Opponent/Flag\\(Clone\\) \\[button\\]").Count);
        Assert.Contains("\"enemyCountries\":[\"kit_00\",", RoundTests.SaveOf(dir));   // the first flag's kit meets the player at stage 1 (saved by the skip)
        Assert.Contains("/Share/Report.json | text/*", output);
        Assert.Contains("/Share/Report.csv | text/*", output);
        Assert.True(File.Exists(Path.Combine(dir, "Share", "Report.csv")));

        // the tutorial reset clears the hints done: the next game shows the pass hint again, and a game over saves it
        dir = RoundTests.Saved("Tutorial={\"tutorialStepList\":[0,1,2,3,4,5,6,7,8]}");
        output = Harness.Play("wait 2\nclick Canvas/Cheat/Open\nclick Canvas/Cheat/DebugPanel/Tutorial/Reset\nclick Canvas/Cheat/Open\n"
            + "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Buy\nwait 3\ntap\nwait 90", dir);
        Assert.Contains("\"type\":51833", output);
        // After the reset, the game over saves the tutorial list with only step 0 left done.
        Assert.Contains("Tutorial={\"tutorialStepList\":[0]}", RoundTests.SaveOf(dir));
    }

    [Fact]
    public void EscapeAsksToQuitNoClosesItAndOfflineTheOnlineButtonOffersTheNetworkSettings()
    {
        string output = Harness.Play("wait 2\nkey escape\nshow\nclick Canvas/Popups/Question/No\nshow\nclick Canvas/MainMenu/Online\nshow\nclick Canvas/Popups/Question/Yes\n"
            + "key escape\nclick Canvas/Popups/Question/Yes\nshow");
        Assert.Contains("Canvas/Popups/Question/Description: \"Do you really want to quit the game?\"", output);
        // The span from the No click to the Online click must not list the question's buttons
        // again, which shows that No closed it.
        int no = output.IndexOf("clicked Canvas/Popups/Question/No");
        Assert.DoesNotContain("Question/No [button]", output.Substring(no, output.IndexOf("clicked Canvas/MainMenu/Online") - no));
        Assert.DoesNotMatch(": \"[A-Z0-9]+(_[A-Z0-9]+)+\"", output);   // no key shown untranslated
        Assert.Contains("Canvas/Popups/Question/Description: \"No internet connection. Open the network settings?\"", output);
        Assert.Contains("[Device] open Wi-Fi settings", output);
        Assert.Contains("the game quit", output);
    }

    [Fact]
    public void ThePauseMenusSoundTogglesMuteAndAreKeptAcrossARestart()
    {
        string dir = Harness.NewDataDir();
        // Reaches the pause menu in a game; the same script is used by both starts so the second
        // one shows the saved toggles.
        string play = "wait 2\nclick Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Buy\nwait 1\nclick Canvas/ActionMenu/HUD/Pause\n";
        string output = Harness.Play(play + "click Canvas/PauseMenu/Music\nclick Canvas/PauseMenu/Sound\n", dir);
        Assert.Contains("Canvas/PauseMenu/Music on", output);
        // A second process on the same directory: both toggles must be read back from what the
        // first start saved.
        output = Harness.Play(play + "show", dir);
        Assert.Contains("Canvas/PauseMenu/Music [on]", output);
        Assert.Contains("Canvas/PauseMenu/Sound [on]", output);
    }
}

public class RateAfterGameOversTests
{
    [Fact]
    public void TheThirdGameOverAsksToRateTheGameAndTheTrackerExportHasEachGamesRow()
    {
        // One full round from the main menu back home; the show before Home prints the result
        // screen and any popup on it.
        string game = "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/CharacterShop/Buy\nwait 2.5\ntap\nwait 90\nshow\nclick Canvas/ResultMenu/Home\nwait 1\n";
        string dir = Harness.NewDataDir();
        // The export after three games writes Report.json under the data directory's Share folder.
        string output = Harness.Play(game + game + game + "show\nclick Canvas/Cheat/Open\nclick Canvas/Cheat/DebugPanel/Tracker/ExportJson", dir);
        Assert.Equal(3, Regex.Matches(File.ReadAllText(Path.Combine(dir, "Share", "Report.json")), "\"score\":\\d").Count);   // a row with its score for each game
        Assert.Equal(3, output.Split("clicked Canvas/ShopMenu/CharacterShop/Buy").Length - 1);
        // Splitting at each Home click: results[1] holds the second game's result screen and
        // results[3] everything after the third Home, where the trailing show lists the rate
        // popup.
        string[] results = output.Split("clicked Canvas/ResultMenu/Home");
        Assert.DoesNotContain("Canvas/Popups/RateGame/Yes [button]", results[1]);
        Assert.Contains("Canvas/Popups/RateGame/Yes [button]", results[3]);
    }
}
