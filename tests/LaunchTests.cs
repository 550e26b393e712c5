using Xunit;

public class LaunchTests
{
	[Fact]
	public void LaunchGoesFromSplashThroughPreloaderToHome()
	{
		string output = Game.Play("wait 6.9", "screen", Game.TO_HOME, "screen");

		Assert.Contains("android com.flurry.android.FlurryAgent.onStartSession", output);
		Assert.Contains("sound MainTrack volume 0.70", output);
		Assert.True(output.IndexOf("scene CrystalFantasySplashScene") < output.IndexOf("scene StructureScene"));
		Assert.Matches("Preloader\\(Clone\\): progress 0\\.[1-9]", output);
		Assert.Matches("Preloader\\(Clone\\)/loadingPhrasesLabel: \"\\w", output);
		Assert.Contains("scene HomeScene; overlays: none", Game.After(output, "> screen"));
		Assert.DoesNotContain("Preloader", Game.After(output, "> screen"));
		Assert.DoesNotContain("exception", output);
	}
}
