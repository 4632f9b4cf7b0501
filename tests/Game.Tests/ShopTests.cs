/*
 * Exercises the shops, lucky draws, daily and hourly rewards and the coin offer through
 * Harness.Play scripts, asserting on printed labels, button states and coin totals. Coins come
 * either from EarnBySkippingMissions, which pays through the cheat panel, or from a save built
 * with RoundTests.Saved. Tests that need ads or timed rewards pass online: true. Several tests
 * rerun Harness.Play on the same data folder to check what the save keeps across a restart.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The shops, the lucky draws, the daily and hourly rewards and the coin offers, played through the start.
public class ShopTests
{
    // Each cheat "skip mission" pays the current mission: 20, 30, 30, 40, 40, 50, 50, 50 coins.
    internal static string EarnBySkippingMissions(int count)
    {
        // Skipping the cooldown after each mission lets the next skip pay at once. The panel is
        // closed at the end so later clicks reach the menus. Four skips give 20+30+30+40 = 120
        // coins.
        return "wait 2\nclick Canvas/Cheat/Open\n" + string.Concat(Enumerable.Repeat(
            "click Canvas/Cheat/DebugPanel/Missions/SkipMission\nclick Canvas/Cheat/DebugPanel/Missions/SkipCooldown\n", count))
            + "click Canvas/Cheat/Open\n";
    }

    [Fact]
    public void BuyingABallTakesItsPriceUnlocksAndSelectsItAndPlayStartsAGameWithIt()
    {
        string dir = Harness.NewDataDir();
        // Two leftward drags move the ball shop from page 1 to page 3. The 120 earned coins minus
        // the 100 price leave 20.
        string output = Harness.Play(EarnBySkippingMissions(4) + "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/Balls\n"
            + "drag 800 1000 300 1000\ndrag 800 1000 300 1000\nshow\nclick Canvas/ShopMenu/BallShop/Buy\nclick Canvas/ShopMenu/Back\nshow", dir);
        Assert.Contains("Canvas/ShopMenu/BallShop/Page: \"3/6\"", output);
        Assert.Contains("Canvas/ShopMenu/BallShop/Buy/Price: \"100\"", output);
        Assert.Contains("Canvas/MainMenu/Coins: \"20\"", output);

        // saved: the bought ball is the selection after a restart, and its button plays
        output = Harness.Play("wait 2\nclick Canvas/MainMenu/Play\nclick Canvas/ShopMenu/Balls\nshow\nclick Canvas/ShopMenu/BallShop/Buy\nwait 1\nshow", dir);
        Assert.Contains("Canvas/ShopMenu/BallShop/Page: \"3/6\"", output);
        Assert.Contains("Canvas/ShopMenu/BallShop/Buy/Play/UI_PLAY: \"Play\"", output);
        Assert.Contains("Canvas/ActionMenu/HUD/Pause [button]", output);
        Assert.Contains("Canvas/MainMenu/Coins: \"20\"", Harness.Play("wait 2\nshow", dir));
    }

    [Fact]
    public void BuyingACelebrationWithTheNextButton()
    {
        // Five skips give 160 coins, and the second celebration's price leaves 10.
        string output = Harness.Play(EarnBySkippingMissions(5) + "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/Celebrations\n"
            + "click Canvas/ShopMenu/CelebrationShop/Next\nclick Canvas/ShopMenu/CelebrationShop/Buy\nshow\nclick Canvas/ShopMenu/Back\nshow");
        Assert.Contains("Canvas/ShopMenu/CelebrationShop/Page: \"2/5\"", output);
        Assert.Contains("Canvas/ShopMenu/CelebrationShop/Buy/Play/UI_PLAY: \"Play\"", output);
        Assert.Contains("Canvas/MainMenu/Coins: \"10\"", output);
    }

    [Fact]
    public void DearerDailyOnlyAndAdUnlockedCharactersCannotBeBought()
    {
        string next = "click Canvas/ShopMenu/CharacterShop/Next\nshow\n";
        // No coins are earned, so a priced character's Buy stays not interactable. The four Next
        // clicks then step through the remaining pages.
        string output = Harness.Play("wait 2\nclick Canvas/MainMenu/Play\ndrag 300 1000 800 1000\ndrag 300 1000 800 1000\nshow\n" + next + next + next + next);
        Assert.Contains("Canvas/ShopMenu/CharacterShop/DailyOnly/UI_DAILY_ONLY: \"Daily reward only\"", output);
        Assert.Contains("Canvas/ShopMenu/CharacterShop/Buy/Price: \"200\"", output);
        Assert.Contains("Canvas/ShopMenu/CharacterShop/Buy [button, not interactable]", output);
        // dragging right from the first goes round to the last, then to the one unlocked by three ads
        Assert.Contains("Canvas/ShopMenu/CharacterShop/Page: \"5/6\"", output);
        Assert.Contains("Canvas/ShopMenu/CharacterShop/WatchAds/Progress: \"0 / 3\"", output);
        Assert.Contains("Canvas/ShopMenu/CharacterShop/WatchAds [button, not interactable]", output);
    }

    [Fact]
    public void TheKitGachaUnlocksARandomLockedKitForTheKitPrice()
    {
        // Eight skips give 310 coins; Gacha shows the Lucky Kit slot at 300, and buying it leaves
        // 10.
        string output = Harness.Play(EarnBySkippingMissions(8) + "click Canvas/MainMenu/Play\nclick Canvas/ShopMenu/Kits\nclick Canvas/ShopMenu/KitShop/Gacha\nshow\n"
            + "click Canvas/ShopMenu/KitShop/Buy\nshow\nclick Canvas/ShopMenu/KitShop/Next\nshow\nclick Canvas/ShopMenu/KitShop/Next\nshow\nclick Canvas/ShopMenu/Back\nshow");
        Assert.Contains("Canvas/ShopMenu/KitShop/Title: \"Lucky Kit\"", output);
        Assert.Contains("Canvas/ShopMenu/KitShop/Buy/Price: \"300\"", output);
        Assert.Contains("Canvas/ShopMenu/KitShop/Page: \"2/12\"", output);
        // The gacha slot shows '?' in place of its page number, in the shows before and after
        // buying.
        Assert.Equal(2, Regex.Matches(output, "KitShop/Page: \"\\? /12\"").Count);
        Assert.Contains("Canvas/ShopMenu/KitShop/Page: \"1/12\"", output);
        Assert.Contains("Canvas/MainMenu/Coins: \"10\"", output);

        // every kit unlocked: the slot is gone, Previous from the first kit goes round to the last
        string kits = RoundTests.Owned("kit", 12);
        // This save has no tutorial data, 5000 coins and all twelve kits.
        output = Harness.Play("wait 2\nclick Canvas/MainMenu/Play\nclick Canvas/ShopMenu/Kits\nclick Canvas/ShopMenu/KitShop/Gacha\nclick Canvas/ShopMenu/KitShop/Prev\nshow",
            RoundTests.Saved("Inventory={\"Selection\":{\"Character\":\"char_00\",\"Kit\":\"kit_00\",\"Ball\":\"ball_00\",\"Celeb\":\"celeb_00\"},\"TotalCoin\":5000,\"unlockedKits\":[" + kits + "]}"));
        Assert.DoesNotContain("Lucky Kit", output);
        Assert.Contains("Canvas/ShopMenu/KitShop/Page: \"12/12\"", output);
    }

    [Fact]
    public void TheHourlyRewardWhenDueRunsTheLuckyDrawAndTheNextOneIsScheduledTheMenusDrawWaitsForAnAd()
    {
        // Without a connection no ad is available, so the menu's draw cannot be clicked.
        Assert.Contains("Canvas/MainMenu/LuckyDraw is not interactable", Harness.Play("wait 2\nclick Canvas/MainMenu/LuckyDraw"));   // no ad: no draw
        string dir = Harness.NewDataDir();
        // After 60 s online the hourly reward is due. Claiming it runs the draw, and the main
        // menu's Play stays hidden until the reward popup is closed.
        string output = Harness.Play("wait 60\nshow\nclick Canvas/MainMenu/HourlyClaim\nwait 1\nshow\nwait 4\nclick Canvas/Popups/Reward/OK\nwait 3\nshow", dir, online: true);
        Assert.Contains("Canvas/MainMenu/HourlyMiniPopup/Text: \"Claim!\"", output);
        int drawn = output.IndexOf("clicked Canvas/MainMenu/HourlyClaim");
        Assert.DoesNotContain("Canvas/MainMenu/Play [button]", output.Substring(drawn, output.IndexOf("waited 4 s") - drawn));
        Assert.Contains("\"type\":205672", output.Substring(drawn));   // gold (summed) or items earned
        Assert.Contains("Canvas/MainMenu/Play [button]", output.Substring(output.LastIndexOf("waited 3 s")));
        Assert.DoesNotContain("HourlyClaim [button]", output.Substring(drawn));
        // On the same folder the next hourly reward is not yet due, and offline no claim button
        // appears at all.
        Assert.DoesNotContain("HourlyClaim [button]", Harness.Play("wait 60\nshow", dir, online: true));
        Assert.DoesNotContain("HourlyClaim [button]", Harness.Play("wait 30\nshow"));
    }

    [Fact]
    public void TheDailyRewardShowsOnlineOncePerDayAndItsGoldFliesToTheTotal()
    {
        string dir = Harness.NewDataDir();
        // Claimed gold reaches the total only after it flies there: the menu reads 0 right after
        // the claim and 50 three seconds later.
        string output = Harness.Play("wait 3\nshow\nclick Canvas/Popups/DailyRewardScreen/Claim\nshow\nclick Canvas/Popups/DailyRewardResult/Skip\nwait 3\nshow", dir, online: true);
        Assert.Contains("DailyRewardScreen/Grid/DayClaim(Clone)/Reward: \"50 COINS\"", output);
        Assert.Contains("DailyRewardScreen/Grid/LastDayUnclaim(Clone)/Reward: \"NEW CHARACTER\"", output);
        string claimed = output.Substring(output.IndexOf("clicked Canvas/Popups/DailyRewardScreen/Claim"));
        Assert.Contains("Canvas/Popups/DailyRewardResult/Coin: \"50 COINS\"", claimed);
        Assert.Contains("Canvas/MainMenu/Coins: \"0\"", claimed);
        Assert.Contains("Canvas/MainMenu/Coins: \"50\"", claimed.Substring(claimed.IndexOf("waited 3 s")));

        // A second online start on the same folder shows no claim on the same day, and an offline
        // start shows none.
        Assert.DoesNotContain("DailyRewardScreen/Claim", Harness.Play("wait 3\nshow", dir, online: true));
        Assert.DoesNotContain("DailyRewardScreen/Claim", Harness.Play("wait 3\nshow"));
    }

    [Fact]
    public void TheCoinsForAnAdOfferIsNotInteractableWithoutAnAd()
    {
        // Offline the offer reads "Offline"; online it shows +4 but still cannot be clicked
        // without an ad.
        Assert.Contains("Canvas/MainMenu/CoinsAd/Text: \"Offline\"", Harness.Play("wait 2\nshow"));
        string output = Harness.Play("wait 3\nshow\nclick Canvas/MainMenu/CoinsAd", online: true);
        Assert.Contains("Canvas/MainMenu/CoinsAd/Text: \"+4\"", output);
        Assert.Contains("Canvas/MainMenu/CoinsAd is not interactable", output);
    }
}
