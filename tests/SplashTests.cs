/*
 * A new Game opens the first-time screen after about a second. Once OK stores its flag, a second
 * Game goes straight to the intro.
 */
using Xunit;

public class SplashTests : GameTest
{
    [Fact]
    public void Splash_leads_to_the_first_time_screen_until_its_flag_is_stored()
    {
        Assert.DoesNotContain("FirstTimeScreen", Printing("wait 0.9"));
        Assert.Contains("scene: FirstTimeScreen", Printing("wait 0.2"));
        Run("click OK");

        game = new Game();
        string next = Printing("wait 1.1");
        Assert.Contains("scene: IntroScreen", next);
        Assert.DoesNotContain("FirstTimeScreen", next);
    }
}
