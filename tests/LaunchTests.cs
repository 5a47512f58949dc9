using Xunit;

public class LaunchTests : GameTest
{
    [Fact]
    public void FirstLaunchOpensTheFirstCanvas()
    {
        Start();
        var shown = Run("show");
        Assert.Contains("canvas: First", shown);
        Assert.DoesNotContain("Exception", shown);
    }
}
