using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartBuildsTheSceneRunsFramesAndShowsTheMainMenu()
    {
        string output = Harness.Play("wait 2\nshow");
        Assert.Contains("Canvas/MainMenu/Coins: \"", output);
        Assert.Contains("Canvas/MainMenu/Play [button]", output);
        Assert.DoesNotContain("Exception", output);
    }
}
