using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// One test a job, each from the player's start on typed input, through the scenes and prefabs
/// that the player builds.
/// </summary>
public class JobTests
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

	[Fact]
	public void HomeButtonsOpenTheirScenesAndTheBackKeyQuits()
	{
		string output = Game.Play(Game.TO_HOME, "click buyOnlineButton", "click newGameButton", "wait 1.5");
		Assert.Contains("open url http://www.store.example/crystal-fantasy", output);
		Assert.Contains("logEvent(\"Home_comprar_online\")", output);
		Assert.Contains("scene GameModeScene", output);
		Assert.Contains("scene VirtualAlbumCollectionScene", Game.Play(Game.TO_HOME, "click vitualAlbumButton", "wait 1.5"));
		Assert.Contains("scene TutorialScene", Game.Play(Game.TO_HOME, "click tutorialButton", "wait 1.5"));

		output = Game.Play(Game.TO_HOME, "back", "wait 1", "screen", "click confirmButton", "wait 5");
		Assert.Contains("overlays: ConfirmationState", output);
		Assert.Contains("\"VOCÊ QUER MESMO FECHAR O APLICATIVO?\"", output);
		Assert.EndsWith("quit", output.Trim());
		Assert.DoesNotContain("> wait 5", output);
	}

	[Fact]
	public void GameModeButtonsSaveTheModeAndOpenTheRoulette()
	{
		string[] buttons = { "singleMatchButton", "threeMatchesButton", "fiveMatchesButton" };
		for (int mode = 1; mode <= 3; mode++)
		{
			int saved = 0;
			string output = Game.Play(Game.TO_HOME, "click newGameButton", "wait 1.5", "click " + buttons[mode - 1], "wait 1.5",
				(Action)(() => saved = GlobalGameManager.Instance.GameMode));
			Assert.Contains("scene RouletteScene", output);
			Assert.Equal(mode, saved);
		}

		string back = Game.Play(Game.TO_HOME, "click newGameButton", "wait 1.5", "click homeButton", "wait 1.5", "click newGameButton", "wait 1.5", "back", "wait 1.5");
		Assert.Equal(3, Regex.Matches(back, "scene HomeScene").Count);
	}

	[Fact]
	public void RouletteSpinsOncePicksTheFirstPlayerAndStartsTheGame()
	{
		int firstPlayer = -1;
		string output = Game.Play(Game.TO_HOME, "click newGameButton", "wait 1.5", "click singleMatchButton", "wait 1.5", "screen",
			"click roulette", "wait 11", "click roulette", "wait 1", "screen", (Action)(() => firstPlayer = GlobalGameManager.Instance.FirstPlayer),
			"click playButton", "wait 1.5");

		Assert.DoesNotContain("playButton", Game.Between(output, "scene RouletteScene;", "> click roulette"));
		Assert.Single(Regex.Matches(output, "sound RoulleteSpinningIn"));
		Assert.Single(Regex.Matches(output, "Player_selected"));
		Assert.Contains("{\"playerIndex\"=\"" + firstPlayer + "\"}", output);
		Assert.Contains("roulette/player" + (firstPlayer + 1) + ": sprite, color 0.79,0.67,0.98", output);
		Assert.Contains("rouletteScene/playButton: button", output);
		Assert.Contains("logEvent(\"SINGLE_MATCH_timed\", true)", output);
		Assert.Contains("logEvent(\"Game_start\")", output);
		Assert.Contains("scene PortalScene", output);

		Assert.Equal(2, Regex.Matches(Game.Play(Game.TO_HOME, "click newGameButton", "wait 1.5", "click singleMatchButton", "wait 1.5", "back", "wait 1.5"), "scene GameModeScene").Count);
	}

	[Fact]
	public void PortalOpensWithTheShutterAndClosesAgain()
	{
		string output = Game.Play(Game.ToPortal("singleMatchButton", "click portalButton", "wait 4", "screen", "click portalButton", "wait 4", "screen"));
		string closed = Game.After(Game.After(output, "click portalButton"), "> screen");

		Assert.Matches("logEvent\\(\"Portal_open\", \\{\"type\"=\"(Air|Water|Earth)Portal\", \"timeToComplete\"=\"< 1 min\"\\}", output);
		Assert.Matches("playing: MainTrack 0.10, PortalTrack 1.00", output);
		Assert.Contains("player1Block: anchors 0-560..0-160", output);
		Assert.Contains("player2Block: anchors 1+160..1+560", output);
		Assert.Matches("portalContainer/(Air|Water|Earth)Portal\\(Clone\\)", output);
		Assert.Contains("shutter: sprite, turned 300", output);
		Assert.Contains("player1Block: anchors 0+40..0+440", closed);
		Assert.DoesNotContain("Portal(Clone)", closed);
		Assert.Contains("toqueParaAbrir", closed);
	}

	[Fact]
	public void MatchesEndInScoresAndTheModesWinsEndTheGame()
	{
		string output = Game.Play(Game.ToPortal("threeMatchesButton", "click player1Block/yellowCrystalToggle", "click player1Block/blueCrystalToggle",
			"click player1Block/redCrystalToggle", "wait 1", "screen", "click cancelButton", "wait 1", "screen").Concat(Game.WinMatch(2)).Concat(new[] { "screen" }).ToArray());

		Assert.Contains("sound CrystalCollect volume 1.00\n", output.Replace("\r", ""));
		Assert.Contains("sound CrystalCollect volume 1.00 pitch 1.10", output);
		Assert.Contains("sound CrystalCollect volume 1.00 pitch 1.25", output);
		Assert.Contains("overlays: WinnerConfirmationState", output);
		Assert.Contains("titleLabel: \"VENCEDOR\"", output);
		Assert.Contains("threeMatchesBadgesContainer/badge1: sprite matchBadge1", output);
		Assert.Contains("player1Block/redCrystalToggle: off", Game.After(output, "click cancelButton"));
		Assert.Contains("player1Block/blueCrystalToggle: on", Game.After(output, "click cancelButton"));
		string score = Game.After(output, "> screen");
		Assert.Contains("overlays: ScoreState", score);
		Assert.Contains("player2ThreeMatchesBadgesContainer/badge1: sprite matchBadge1", score);
		Assert.Contains("player1ThreeMatchesBadgesContainer/badge1: sprite disabledBadge", score);
		Assert.Contains("player2Block/redCrystalToggle: off", score);
		Assert.Contains("sound MatchWon volume", output);
		Assert.DoesNotContain("VictoryScene", output);

		output = Game.Play(Game.ToPortal("threeMatchesButton", "wait 21").Concat(Game.WinMatch(1)).Concat(new[] { "click backButton" })
			.Concat(Game.WinMatch(1)).Concat(new[] { "click backButton", "wait 21" }).Concat(Game.WinMatch(1)).ToArray());
		Assert.Contains("logEvent(\"Game_complete\", {\"gameMode\"=\"THREE_MATCHES\", \"playerIndex\"=\"0\", \"timeToComplete\"=\"< 1 min\"}", output);
		Assert.Contains("sound GameWon", output);
		Assert.Equal(2, Regex.Matches(output, "sound MatchWon volume").Count);
		Assert.Contains("scene VictoryScene", output);
	}
}
