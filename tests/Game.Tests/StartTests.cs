/*
 * Smoke tests through Harness.Play. A two-second run must reach the main menu with zero coins, cup
 * #1, a Play button and no exception in the output. Stepping through the ball shop must show the
 * game DB's store-list prices rather than those in the item data.
 */
using System.Linq;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartBuildsTheSceneRunsFramesAndShowsTheMainMenu()
    {
        string output = Harness.Play("wait 2\nshow");
        Assert.Contains("Canvas/MainMenu/Coins: \"0\"", output);
        Assert.Contains("Canvas/MainMenu/Cup: \"#1\"", output);
        Assert.Contains("Canvas/MainMenu/Play [button]", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void TheStoreListOfTheGameDbSetsThePricesOverTheItemData()
    {
        string output = Harness.Play("wait 2\nclick Canvas/MainMenu/Play\nclick Canvas/ShopMenu/Balls\n"
            + string.Concat(Enumerable.Repeat("show\nclick Canvas/ShopMenu/BallShop/Next\n", 6)));
        Assert.Contains("Canvas/ShopMenu/BallShop/Buy/Price: \"500\"", output);   // ball_03: 200 in its data, 500 in the store list
        Assert.DoesNotContain("Canvas/ShopMenu/BallShop/Buy/Price: \"200\"", output);
    }
}
