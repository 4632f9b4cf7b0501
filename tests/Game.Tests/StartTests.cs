using System.Linq;
using System.Text.RegularExpressions;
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
    public void EscapeAsksToQuitInEnglishAndNoClosesTheQuestion()
    {
        string output = Harness.Play("wait 2\nkey escape\nshow\nclick Canvas/Popups/Question/No\nshow");
        string asked = output.Substring(output.IndexOf("key escape"));
        Assert.Matches("Canvas/Popups/Question/Description: \"[^\"]*[a-z][^\"]*\"", asked);
        Assert.DoesNotContain("Question/No [button]", asked.Substring(asked.IndexOf("clicked Canvas/Popups/Question/No")));
        Assert.Empty(Regex.Matches(output, ": \"[A-Z0-9]+(_[A-Z0-9]+)+\"").Select(m => m.Value));   // no key shown untranslated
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
