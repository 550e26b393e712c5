/*
 * End-to-end checks that drive the whole game through Game.Play: each one feeds typed commands
 * (wait, click, back, type, screen, pause, resume) and Action callbacks to the console player,
 * then searches the printed text for scene loads, logged events, sounds and screen dumps.
 * Game.Screens, Scenes, Between and After cut that text into the part an assertion looks at, so a
 * screen index follows the order of the screen commands in the script. PlayerPrefs.path and the
 * Instance singletons are static, which is why the assembly runs these one at a time. Runs that
 * must see saved data reuse one prefs file through PlayWith.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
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
		// Two dumps are taken: one at 6.9 seconds of game time, and one after TO_HOME adds 8 more.
		// Game.After with "> screen" limits the later checks to the final dump.
		string output = Game.Play("wait 6.9", "screen", Game.TO_HOME, "screen");

		Assert.Contains("android com.flurry.android.FlurryAgent.onStartSession", output);
		Assert.Contains("sound MainTrack volume 0.70", output);
		// Scenes lists every "scene X" line in load order, so this fixes the full launch sequence
		// and rules out any other scene loading.
		Assert.Equal(new[] { Names.CRYSTAL_FANTASY_SPLASH_SCENE, Names.STRUCTURE_SCENE, Names.HOME_SCENE }, Game.Scenes(output));
		// The regex needs a progress value from 0.1 up to 0.9x somewhere in the output, so the
		// preloader must have been shown mid-way.
		Assert.Matches("Preloader\\(Clone\\): progress 0\\.[1-9]", output);
		Assert.Matches("Preloader\\(Clone\\)/loadingPhrasesLabel: \"\\w", output);
		// After returns the text from the last "> screen" on, so only the settled home dump must
		// be free of overlays and of the preloader.
		Assert.Contains("scene HomeScene; overlays: none", Game.After(output, "> screen"));
		Assert.DoesNotContain("Preloader", Game.After(output, "> screen"));
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void HomeButtonsOpenTheirScenesAndTheBackKeyQuits()
	{
		// Clicking buyOnlineButton does not leave home, so newGameButton can follow it in the same
		// run. The 1.5-second wait, used after every scene-changing click here, lets the next
		// scene load.
		string output = Game.Play(Game.TO_HOME, "click buyOnlineButton", "click newGameButton", "wait 1.5");
		Assert.Contains("open url http://www.store.example/crystal-fantasy", output);
		Assert.Contains("logEvent(\"Home_comprar_online\")", output);
		Assert.Contains("scene GameModeScene", output);
		// Each of the other home buttons leaves home, so each one gets a fresh run.
		Assert.Contains("scene VirtualAlbumCollectionScene", Game.Play(Game.TO_HOME, "click vitualAlbumButton", "wait 1.5"));
		Assert.Contains("scene TutorialScene", Game.Play(Game.TO_HOME, "click tutorialButton", "wait 1.5"));

		// The back key on home opens the confirmation overlay, and confirming ends the player.
		// Commands are echoed with "> ", so the missing "> wait 5" shows that nothing after the
		// quit was read.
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
		// The mode number is the button's index plus one: singleMatchButton saves 1,
		// threeMatchesButton 2, fiveMatchesButton 3.
		for (int mode = 1; mode <= 3; mode++)
		{
			int saved = 0;
			string output = Game.Play(Game.TO_HOME, "click newGameButton", "wait 1.5", "click " + buttons[mode - 1], "wait 1.5",
				(Action)(() => saved = GlobalGameManager.Instance.GameMode));
			Assert.Contains("scene RouletteScene", output);
			Assert.Equal(mode, saved);
		}

		// Home loads at launch (1), after homeButton (2), and after the back key from game mode
		// (3), hence three.
		string back = Game.Play(Game.TO_HOME, "click newGameButton", "wait 1.5", "click homeButton", "wait 1.5", "click newGameButton", "wait 1.5", "back", "wait 1.5");
		Assert.Equal(3, Regex.Matches(back, "scene HomeScene").Count);
	}

	[Fact]
	public void RouletteSpinsOncePicksTheFirstPlayerAndStartsTheGame()
	{
		int firstPlayer = -1;
		// The roulette is clicked twice, and the second click comes after the 11-second spin. The
		// single spinning sound and the single selection event show that only one spin happens.
		string output = Game.Play(Game.TO_HOME, "click newGameButton", "wait 1.5", "click singleMatchButton", "wait 1.5", "screen",
			"click roulette", "wait 11", "click roulette", "wait 1", "screen", (Action)(() => firstPlayer = GlobalGameManager.Instance.FirstPlayer),
			"click playButton", "wait 1.5");

		// Between cuts from the roulette's first dump to the first roulette click, so the play
		// button must not appear before the spin.
		Assert.DoesNotContain("playButton", Game.Between(output, "scene RouletteScene;", "> click roulette"));
		Assert.Single(Regex.Matches(output, "sound RoulleteSpinningIn"));
		Assert.Single(Regex.Matches(output, "Player_selected"));
		// FirstPlayer is zero-based and the roulette's children are one-based: a first player of 0
		// logs "0" and highlights roulette/player1.
		Assert.Contains("{\"playerIndex\"=\"" + firstPlayer + "\"}", output);
		Assert.Contains("roulette/player" + (firstPlayer + 1) + ": sprite, color 0.79,0.67,0.98", output);
		Assert.Contains("rouletteScene/playButton: button", output);
		Assert.Contains("logEvent(\"SINGLE_MATCH_timed\", true)", output);
		Assert.Contains("logEvent(\"Game_start\")", output);
		Assert.Contains("scene PortalScene", output);

		// Back from the roulette returns to game mode, which makes two GameModeScene loads in
		// total.
		Assert.Equal(2, Regex.Matches(Game.Play(Game.TO_HOME, "click newGameButton", "wait 1.5", "click singleMatchButton", "wait 1.5", "back", "wait 1.5"), "scene GameModeScene").Count);
	}

	[Fact]
	public void PortalOpensWithTheShutterAndClosesAgain()
	{
		string output = Game.Play(Game.ToPortal("singleMatchButton", "click portalButton", "wait 4", "screen", "click portalButton", "wait 4", "screen"));
		// The inner After starts at the last portal click. The outer one then keeps only the dump
		// taken after that click, which shows the closed portal.
		string closed = Game.After(Game.After(output, "click portalButton"), "> screen");

		// Any of the three portal types is accepted.
		Assert.Matches("logEvent\\(\"Portal_open\", \\{\"type\"=\"(Air|Water|Earth)Portal\", \"timeToComplete\"=\"< 1 min\"\\}", output);
		Assert.Matches("playing: MainTrack 0.10, PortalTrack 1.00", output);
		// While the portal is open the player blocks have these anchors. The closed dump must show
		// them back at 0+40..0+440.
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
		// In three-match mode, player 1 captures all three crystals, which brings up the winner
		// confirmation. Cancel is clicked instead, and then player 2 wins with WinMatch(2).
		string output = Game.Play(Game.ToPortal("threeMatchesButton", "click player1Block/yellowCrystalToggle", "click player1Block/blueCrystalToggle",
			"click player1Block/redCrystalToggle", "wait 1", "screen", "click cancelButton", "wait 1", "screen").Concat(Game.WinMatch(2)).Concat(new[] { "screen" }).ToArray());

		// Carriage returns are stripped so the "\n" after the first capture's sound matches on any
		// line ending. The first capture has no pitch, and the next two rise to 1.10 and 1.25.
		Assert.Contains("sound CrystalCollect volume 1.00\n", output.Replace("\r", ""));
		Assert.Contains("sound CrystalCollect volume 1.00 pitch 1.10", output);
		Assert.Contains("sound CrystalCollect volume 1.00 pitch 1.25", output);
		Assert.Contains("overlays: WinnerConfirmationState", output);
		Assert.Contains("titleLabel: \"VENCEDOR\"", output);
		Assert.Contains("threeMatchesBadgesContainer/badge1: sprite matchBadge1", output);
		// Cancel undoes only the last capture: red goes off while blue stays on.
		Assert.Contains("player1Block/redCrystalToggle: off", Game.After(output, "click cancelButton"));
		Assert.Contains("player1Block/blueCrystalToggle: on", Game.After(output, "click cancelButton"));
		// The final dump follows player 2's win. It shows the score overlay with player 2's first
		// badge lit and player 1's disabled. One win out of three does not load the victory scene.
		string score = Game.After(output, "> screen");
		Assert.Contains("overlays: ScoreState", score);
		Assert.Contains("player2ThreeMatchesBadgesContainer/badge1: sprite matchBadge1", score);
		Assert.Contains("player1ThreeMatchesBadgesContainer/badge1: sprite disabledBadge", score);
		Assert.Contains("player2Block/redCrystalToggle: off", score);
		Assert.Contains("sound MatchWon volume", output);
		Assert.DoesNotContain("VictoryScene", output);

		// Player 1 wins three matches, with a backButton click between wins. Only the third win
		// completes the game.
		output = Game.Play(Game.ToPortal("threeMatchesButton", "wait 21").Concat(Game.WinMatch(1)).Concat(new[] { "click backButton" })
			.Concat(Game.WinMatch(1)).Concat(new[] { "click backButton", "wait 21" }).Concat(Game.WinMatch(1)).ToArray());
		// playerIndex is zero-based, so player 1 logs "0".
		Assert.Contains("logEvent(\"Game_complete\", {\"gameMode\"=\"THREE_MATCHES\", \"playerIndex\"=\"0\", \"timeToComplete\"=\"< 1 min\"}", output);
		Assert.Contains("sound GameWon", output);
		// Only the first two wins play MatchWon; the third plays GameWon and loads the victory
		// scene.
		Assert.Equal(2, Regex.Matches(output, "sound MatchWon volume").Count);
		Assert.Contains("scene VictoryScene", output);
	}

	[Fact]
	public void InGameHomeAndHelpCloseOverlaysFirstAndTheBackKeyClosesThePortal()
	{
		// Dumps in order: the help overlay, that overlay closed by screenButton, the quit
		// confirmation from the first homeButton, that confirmation closed by the second
		// homeButton, and the portal closed by the back key. A final back and confirm then leave
		// for home.
		string output = Game.Play(Game.ToPortal("singleMatchButton", "click tutorialButton", "wait 1", "screen", "click screenButton", "wait 1", "screen",
			"click homeButton", "wait 1", "screen", "click homeButton", "wait 1", "screen",
			"click portalButton", "wait 4", "back", "wait 4", "screen", "back", "wait 1", "click confirmButton", "wait 1.5"));
		string[] screens = Game.Screens(output);

		Assert.Contains("logEvent(\"In_game_help\", {\"timeUntilUse\"=\"< 1 min\"}", output);
		Assert.Contains("overlays: InGameTutorialState", screens[0]);
		Assert.Contains("overlays: none", screens[1]);
		Assert.Contains("\"VOCÊ QUER MESMO ENCERRAR ESTE JOGO?\"", screens[2]);
		Assert.Contains("overlays: none", screens[3]);
		Assert.Contains("toqueParaAbrir", screens[4]);
		Assert.DoesNotContain("Portal(Clone)", screens[4]);
		Assert.Equal(Names.HOME_SCENE, Game.Scenes(output).Last());
	}

	[Fact]
	public void VictoryShowsTheWinnerSharesAndStartsANewGame()
	{
		// A shared prefix: a single match that player 2 wins, ending with a dump in the victory
		// scene.
		object[] win = Game.ToPortal("singleMatchButton", "wait 21").Concat(Game.WinMatch(2)).Concat(new object[] { "wait 1", "screen" }).ToArray();
		int winner = 0;
		int mode = -1;
		string output = Game.Play(win.Concat(new object[] { "click shareButton", "click newGameButton", "wait 1.5",
			(Action)(() => { winner = GlobalGameManager.Instance.WinnerPlayerIndex; mode = GlobalGameManager.Instance.GameMode; }) }).ToArray());
		string screen = Game.Screens(output)[0];

		Assert.Contains("victoryScene/player2: sprite player2Winner", screen);
		Assert.DoesNotContain("victoryScene/player1:", screen);
		Assert.Contains("player2SingleMatchBadgesContainer/badge1: sprite matchBadge1", screen);
		Assert.Contains("open url http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http%3A%2F%2Fwww.game-site.example", output);
		Assert.Contains("&caption=Cards+colecion%C3%A1veis+com+os+personagens", output);
		Assert.Contains("logEvent(\"Share_winner_screen\")", output);
		Assert.Equal(Names.GAME_MODE_SCENE, Game.Scenes(output).Last());
		Assert.Equal(-1, winner);
		Assert.Equal(0, mode);

		// From the victory scene, the back key returns to home.
		Assert.Equal(Names.HOME_SCENE, Game.Scenes(Game.Play(win.Concat(new object[] { "back", "wait 1.5" }).ToArray())).Last());
	}

	[Fact]
	public void AlbumCollectionLeadsToTheAlbumAndBack()
	{
		// newCollectionButton only logs and stays put. The remaining clicks and back keys go
		// collection, album, collection, home, collection, home.
		string output = Game.Play(Game.TO_HOME, "click vitualAlbumButton", "wait 1.5", "click newCollectionButton", "click collectionButton", "wait 1.5",
			"back", "wait 1.5", "click homeButton", "wait 1.5", "click vitualAlbumButton", "wait 1.5", "back", "wait 1.5");

		Assert.Contains("logEvent(\"New_collection_click\")", output);
		// Skip(2) drops the splash and structure scenes, so the list starts at the first home
		// load.
		Assert.Equal(new[] { Names.HOME_SCENE, Names.VIRTUAL_ALBUM_COLLECTION_SCENE, Names.VIRTUAL_ALBUM_SCENE, Names.VIRTUAL_ALBUM_COLLECTION_SCENE,
			Names.HOME_SCENE, Names.VIRTUAL_ALBUM_COLLECTION_SCENE, Names.HOME_SCENE }, Game.Scenes(output).Skip(2));
	}

	[Fact]
	public void AlbumCountsSearchesAndShowsTheLightBox()
	{
		// The first two runs share one prefs file, so the second sees the card counts that the
		// first saved.
		string prefs = Game.NewPrefs();
		object[] toAlbum = { Game.TO_HOME, "click vitualAlbumButton", "wait 1.5", "click collectionButton", "wait 5" };
		// Card 1 is removed once and added twice. Then a search for 58 opens that card's light
		// box, where it is added, shared and closed.
		string output = Game.PlayWith(prefs, toAlbum.Concat(new object[] { "click albumGrid/1/interfaceContainer/removeButton",
			"click albumGrid/1/interfaceContainer/addButton", "click albumGrid/1/interfaceContainer/addButton", "click searchButton",
			"type searchInputLabel 58", "wait 2", "click albumGrid/58", "wait 2", "screen", "click cardLightBox/addButton", "click shareCardButton",
			"click closeButton", "wait 3", "screen", "back", "wait 1.5" }).ToArray());
		string lightBox = Game.Screens(output)[0];

		// The logged index is zero-based: card 1 is index 0 and card 58 is index 57.
		Assert.Contains("logEvent(\"Album_card_removed\", {\"name\"=\"Personagem 1\", \"index\"=\"0\", \"amount\"=\"0\"", output);
		Assert.Contains("logEvent(\"Album_card_added\", {\"name\"=\"Personagem 1\", \"index\"=\"0\", \"amount\"=\"2\"", output);
		Assert.Contains("logEvent(\"Virtual_album_search\", {\"name\"=\"Personagem 58\", \"index\"=\"57\"", output);
		Assert.Contains("cardLightBox/cardNameLabel: \"PERSONAGEM 58\"", lightBox);
		Assert.Contains("cardLightBox/cardIndexLabel: \"58/110\"", lightBox);
		Assert.Contains("cardLightBox/cardTypeUISprite: sprite diamondType", lightBox);
		Assert.Contains("cardLightBox/cardAmountLabel: \"0\"", lightBox);
		Assert.Contains("logEvent(\"Album_holographic_card_added\", {\"name\"=\"Personagem 58\", \"index\"=\"57\", \"amount\"=\"1\"", output);
		Assert.Contains("open url http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=http%3A%2F%2Fwww.cardalbum.example&picture=http%3A%2F%2Fwww.cardalbum.example%2Fimagens%2Fmagia-dos-cristais%2Fcard58.png", output);
		Assert.Contains("logEvent(\"Share_holographic_card\"", output);
		// The second dump comes after closeButton: the light box is gone and card 58's grid count
		// shows the 1 added in the box.
		Assert.DoesNotContain("cardLightBox", Game.Screens(output)[1]);
		Assert.Contains("albumGrid/58/interfaceContainer/cardsAmountLabel: \"1\"", Game.Screens(output)[1]);
		Assert.Equal(Names.VIRTUAL_ALBUM_COLLECTION_SCENE, Game.Scenes(output).Last());

		// Card 1 still shows 2 from the first run. Typing "vil" must find the card at index 4, and
		// after typing "x" the match sprite is expected in red.
		output = Game.PlayWith(prefs, toAlbum.Concat(new object[] { "screen", "click searchButton", "type searchInputLabel vil", "wait 2", "type searchInputLabel x", "screen" }).ToArray());
		Assert.Contains("albumGrid/1/interfaceContainer/cardsAmountLabel: \"2\"", Game.Screens(output)[0]);
		Assert.Contains("logEvent(\"Virtual_album_search\", {\"name\"=\"Vilão 5\", \"index\"=\"4\"", output);
		Assert.Matches("searchMatchFoundSprite: sprite, color 1.00,0.00,0.00, scale", Game.Screens(output)[1]);

		// PlayerPrefs.path is set before the data object is made, and the same path goes to
		// PlayWith. The AlbumCards assignment and the run therefore work on one prefs file.
		PlayerPrefs.path = Game.NewPrefs();
		new GameObject("data").AddComponent<GlobalGameData>().AlbumCards = "3,1";
		output = Game.PlayWith(PlayerPrefs.path, toAlbum.Concat(new object[] { "wait 1", "screen" }).ToArray());
		Assert.Contains("albumGrid/1/interfaceContainer/cardsAmountLabel: \"3\"", output);
		Assert.Contains("albumGrid/3/nameLabel: \"PERSONAGEM 3\"", output);
		Assert.DoesNotContain("exception", output);
	}

	[Fact]
	public void TutorialsPlayWithNarrationAndSubtitles()
	{
		// Dumps in order: the tutorial list; tutorial 2 after 1 s and after 2.5 s more; the same
		// tutorial paused; the tutorial after 7 s of playing, showing the restart icon; and the
		// list after closeButton. Tutorial 1 is then started from its play button and backed out
		// of.
		string output = Game.Play(Game.TO_HOME, "click tutorialButton", "wait 2", "screen", "click itemsGrid/2", "wait 1", "screen", "wait 2.5", "screen",
			"click playerStatusButton", "wait 1", "screen", "click playerStatusButton", "wait 7", "screen", "click playerStatusButton", "wait 1",
			"click nextButton", "wait 1", "click previousButton", "wait 1", "click closeButton", "wait 1", "screen", "click itemsGrid/1/playButton",
			"back", "wait 1", "back", "wait 1.5");
		string[] screens = Game.Screens(output);

		Assert.Contains("itemsGrid/1/titleLabel: \"COMO JOGAR\"", screens[0]);
		Assert.Contains("logEvent(\"Tutorial_watch\", {\"index\"=\"1\"}", output);
		Assert.Contains("sound 2 volume 1.00", output);
		Assert.Contains("tutorialAnimationContainer/anim2(Clone): animation", screens[1]);
		Assert.Contains("tutorialTitleLabel: \"CAPTURANDO CRISTAIS\"", screens[1]);
		Assert.Contains("tutorialSubtitlesLabel: \"Tutorial 2, legenda 1.\"", screens[1]);
		Assert.Contains("playerStatusButton: button, sprite pauseIcon", screens[1]);
		Assert.Contains("tutorialSubtitlesLabel: \"Tutorial 2, legenda 2.\"", screens[2]);
		Assert.Contains("playerStatusButton: button, sprite playIcon", screens[3]);
		Assert.Contains("anim2(Clone): animation, paused", screens[3]);
		Assert.Contains("playerStatusButton: button, sprite restartIcon", screens[4]);
		// Within this span, which runs from opening tutorial 2 to pressing next, narration sound 2
		// must start exactly three times.
		Assert.Equal(3, Regex.Matches(Game.Between(output, "click itemsGrid/2", "click nextButton"), "sound 2 volume").Count);
		Assert.Contains("logEvent(\"Tutorial_watch\", {\"index\"=\"2\"}", output);
		Assert.Contains("itemsGrid/3/titleLabel: \"ABRINDO PORTAIS\"", screens[5]);
		Assert.DoesNotContain("tutorialPlayer", screens[5]);
		Assert.Contains("logEvent(\"Tutorial_watch\", {\"index\"=\"0\"}", output);
		// The player must log its close twice: once for closeButton and once more before the run
		// ends at home.
		Assert.Equal(2, Regex.Matches(output, "log: CLOSE PLAYER").Count);
		Assert.Equal(Names.HOME_SCENE, Game.Scenes(output).Last());

		// Two tutorial entries that both point at file 2, each with a single subtitle at time 0.
		// They are loaded mid-run through the Action below.
		XmlDocument oneSubtitle = new XmlDocument();
		oneSubtitle.LoadXml("<tutorials>" + string.Concat(Enumerable.Repeat("<tutorial fileIndex=\"2\"><title>Um</title><subtitles><subtitle time=\"0\">Uma legenda.</subtitle></subtitles></tutorial>", 2)) + "</tutorials>");
		// Dumps in order: tutorial 2 after a pause and resume, now on its third subtitle; the
		// finished tutorial; the reloaded data 1 s after restart, showing its only subtitle; and 6
		// s later, an empty subtitle and the restart icon.
		output = Game.Play(Game.TO_HOME, "click tutorialButton", "wait 2", "click itemsGrid/2", "wait 5", "click playerStatusButton", "wait 0.5", "click playerStatusButton",
			"wait 0.5", "screen", "wait 3", "click playerStatusButton", "wait 6.5", "screen",
			(Action)(() => GameObject.Find("tutorialAudioAndSubtitles").GetComponent<TutorialAudioAndSubtitles>().LoadTutorialData(oneSubtitle.DocumentElement.ChildNodes)),
			"click playerStatusButton", "wait 1", "screen", "wait 6", "screen");
		screens = Game.Screens(output);
		Assert.DoesNotContain("exception", output);
		Assert.Contains("tutorialSubtitlesLabel: \"Tutorial 2, legenda 3.\"", screens[0]);
		Assert.Contains("playerStatusButton: button, sprite restartIcon", screens[1]);
		Assert.Contains("tutorialSubtitlesLabel: \"Uma legenda.\"", screens[2]);
		Assert.Contains("tutorialSubtitlesLabel: \"\"", screens[3]);
		Assert.Contains("playerStatusButton: button, sprite restartIcon", screens[3]);
	}

	[Fact]
	public void OverlaysOpenAndCloseThroughTheStateMachine()
	{
		InterfaceStateMachine states = null;
		// The first Action stores the machine in a local. Later Actions run in order as commands
		// are read, so they can all use it.
		Action find = () => states = InterfaceStateMachine.Instance;
		// Three show calls give two listed overlays, and the login overlay appears once.
		string output = Game.Play(Game.TO_HOME, find, (Action)(() => { states.ShowFacebookOverlayState(); states.ShowGooglePlayOverlayState(); states.ShowGooglePlayLoginState(); }),
			"wait 1", "screen", (Action)(() => states.CloseAllStatesExcept(StructureNames.FACEBOOK_OVERLAY_STATE)), "wait 1", "screen",
			(Action)(() => { states.ToggleState(StructureNames.PAUSE_STATE); states.SwitchState(Names.IN_GAME_TUTORIAL_STATE); }), "wait 1", "screen",
			(Action)(() => { GlobalGameManager.Instance.GameMode = 2; states.ShowScoreState(2, 1); states.ShowWinnerConfirmationState(2, "Vencedor", "Sem volta", null); }),
			"wait 2", "screen", "back", "wait 1", "screen", (Action)(() => { states.CloseAllStates(); states.ShowConfirmationState("Aviso", "Sem volta", null); }),
			"wait 1", "screen", "click confirmButton", "wait 1", "screen", (Action)(() => states.ShowPauseState()), "wait 1", "back", "wait 1", "screen",
			"click quitButton", "wait 1", "screen", "click confirmButton", "wait 1");
		string[] screens = Game.Screens(output);

		Assert.Contains("overlays: FacebookSignupOverlayState, GooglePlayLoginOverlayState;", screens[0]);
		Assert.Single(Regex.Matches(screens[0], "GooglePlayLoginOverlayState\\(Clone\\)/overlay"));
		Assert.Contains("overlays: FacebookSignupOverlayState;", screens[1]);
		Assert.Contains("overlays: InGameTutorialState;", screens[2]);
		// With GameMode 2 set first, the score and winner overlays fill their three-match badge
		// containers, as the badge assertions below expect.
		Assert.Contains("overlays: InGameTutorialState, ScoreState, WinnerConfirmationState;", screens[3]);
		Assert.Contains("ScoreState(Clone)/box/player1ThreeMatchesBadgesContainer/badge2: sprite matchBadge2", screens[3]);
		Assert.Contains("ScoreState(Clone)/box/player2ThreeMatchesBadgesContainer/badge2: sprite disabledBadge", screens[3]);
		Assert.Contains("WinnerConfirmationState(Clone)/box/threeMatchesBadgesContainer/badge2: sprite matchBadge2", screens[3]);
		// The back key closes only the topmost overlay, the winner confirmation.
		Assert.Contains("overlays: InGameTutorialState, ScoreState;", screens[4]);
		// A confirmation shown with a null action has no cancel button, and its confirm button
		// spans the box.
		Assert.Contains("ConfirmationState(Clone)/box/confirmButton: button, anchors 0+30..1-30", screens[5]);
		Assert.DoesNotContain("cancelButton", screens[5]);
		Assert.Contains("overlays: none", screens[6]);
		// The back key leaves the pause overlay open. quitButton then opens the exit confirmation,
		// and confirming quits.
		Assert.Contains("overlays: PauseState;", screens[7]);
		Assert.Contains("titleLabel: \"SAIR\"", screens[8]);
		Assert.EndsWith("quit", output.Trim());

		ConfirmationState dialog = null;
		// A second state machine is added mid-run. After it, the calls go through whatever
		// InterfaceStateMachine.Instance returns.
		output = Game.Play(Game.TO_HOME, (Action)(() => new GameObject("second").AddComponent<InterfaceStateMachine>()), "wait 0.1", (Action)(() =>
			{
				// The C# "\\n" is a literal backslash-n, which the labels show upper-cased with "
				// / " in its place.
				InterfaceStateMachine.Instance.ShowConfirmationState("Aviso\\nfinal", "Linha 1\\nlinha 2", () => { });
				dialog = (ConfirmationState)InterfaceStateMachine.Instance.GetState(StructureNames.CONFIRMATION_STATE);
			}), "wait 1", (Action)(() => dialog.ConfirmOnly = true), "click cancelButton", "wait 1", "screen",
			(Action)(() => dialog.ConfirmOnly = false), "click cancelButton", "wait 1", "screen");
		screens = Game.Screens(output);
		Assert.Contains("titleLabel: \"AVISO / FINAL\"", screens[0]);
		Assert.Contains("descriptionLabel: \"LINHA 1 / LINHA 2\"", screens[0]);
		Assert.Contains("overlays: none", screens[1]);
	}

	[Fact]
	public void ButtonsPlayTheirSoundAndMuteIsRememberedByTheNextRun()
	{
		string prefs = Game.NewPrefs();
		string output = Game.PlayWith(prefs, Game.ToPortal("singleMatchButton", "click muteToggle", "wait 1", "screen", "click homeButton"));

		// Between cuts from the newGameButton click to the next wait, so the button sound must
		// come from the click itself.
		Assert.Contains("sound Button volume 1.00", Game.Between(output, "click newGameButton", "> wait"));
		Assert.Contains("muteToggle: on", Game.Screens(output)[0]);
		Assert.Contains("playing: MainTrack 0.70 muted", Game.Screens(output)[0]);
		// Nothing after homeButton may print a sound while muted.
		Assert.DoesNotContain("sound", Game.After(output, "click homeButton"));

		// The second run reuses the prefs file, so the mute is remembered: the music starts muted
		// and buttons stay silent.
		output = Game.PlayWith(prefs, Game.TO_HOME, "click newGameButton", "wait 1.5");
		Assert.Contains("sound MainTrack volume 0.70 muted", output);
		Assert.DoesNotContain("sound Button", output);
		// A fresh, unmuted run: the quick menu's mute button switches its icon to soundOff.
		Assert.Contains("quickMenu/muteButton/muteIcon: sprite soundOff", Game.Play(Game.TO_HOME, "wait 1.5", "click quickMenu", "wait 1", "click muteButton", "screen"));

		AudioManager soundFx = null;
		AudioManager music = null;
		// These calls go straight to the audio managers: GameWon is played and its volume set, and
		// the main track fades. The main track is then restarted at 0.7, GameWon is played again,
		// and the effects manager is disposed and re-created. The dump must show the music at 0.7,
		// and a later button click must still sound.
		output = Game.Play(Game.TO_HOME, (Action)(() =>
			{
				soundFx = GlobalGameManager.Instance.soundFx;
				music = GlobalGameManager.Instance.music;
				soundFx.PlayAudio("GameWon");
				soundFx.SetVolume("GameWon", 0.5f);
				music.FadeVolume(Names.MAIN_TRACK, 0, 0.05f, true);
			}), "wait 0.1", (Action)(() => music.PlayAudio(Names.MAIN_TRACK, true, 0.7f)), "wait 3", (Action)(() => soundFx.PlayAudio("GameWon")), "wait 0.1",
			(Action)(() => { soundFx.Dispose(); soundFx.Init(); }), "screen", "click newGameButton");
		Assert.Equal(2, Regex.Matches(output, "sound GameWon volume").Count);
		Assert.Contains("playing: MainTrack 0.70", Game.Screens(output)[0]);
		Assert.Contains("sound Button", Game.After(output, "click newGameButton"));
	}

	[Fact]
	public void QuickMenuClosesItselfTogglesAndOpensItsScenes()
	{
		// At 7.5 s the quick menu is open on home; 1.5 s later it has closed by itself. Two clicks
		// open and close it, and a third opens it so scoreButton can load the victory scene.
		string output = Game.Play("wait 7.5", "screen", "wait 1.5", "screen", "click quickMenu", "wait 1", "screen", "click quickMenu", "wait 1", "screen",
			"click quickMenu", "wait 1", "click scoreButton", "wait 1.5", "back");
		string[] screens = Game.Screens(output);

		Assert.Contains("quickMenu/scoreButton: button", screens[0]);
		Assert.Contains("quickMenu/muteButton/muteIcon: sprite soundOn", screens[0]);
		Assert.DoesNotContain("quickMenu/", screens[1]);
		Assert.Contains("quickMenu/homeButton: button", screens[2]);
		Assert.DoesNotContain("quickMenu/", screens[3]);
		Assert.Contains(Names.VICTORY_SCENE, Game.Scenes(output));
		// The quick menu's home button on home reloads it, giving two home loads.
		Assert.Equal(2, Game.Scenes(Game.Play(Game.TO_HOME, "wait 1.5", "click quickMenu", "wait 1", "click homeButton", "wait 1.5")).Count(s => s == Names.HOME_SCENE));
	}

	[Fact]
	public void SessionAnalyticsFollowPauseAndReportTheSessionAtQuit()
	{
		// pause and resume must send the analytics session end and start calls. A portal is opened
		// and closed, and player 1 then wins a single match, so the session summary at the end has
		// one game, one win and one portal.
		string output = Game.Play(Game.ToPortal("singleMatchButton", "pause", "resume", "click portalButton", "wait 4", "click portalButton", "wait 25")
			.Concat(Game.WinMatch(1)).ToArray());

		Assert.Contains("> pause\nandroid com.flurry.android.FlurryAgent.onEndSession(", output.Replace("\r", ""));
		Assert.Contains("> resume\nandroid com.flurry.android.FlurryAgent.onStartSession(com.unity3d.player.UnityPlayer.currentActivity, \"YOUR_FLURRY_ANDROID_KEY\")", output.Replace("\r", ""));
		Assert.Contains("logEvent(\"Game_session_data\", {\"Game_complete_amount\"=\"1\", \"Average_game_complete_time\"=\"< 1 min\", \"Player_one_victories\"=\"1\", "
			+ "\"Player_two_victories\"=\"0\", \"Player_one_crystals_captured\"=\"1\", \"Player_two_crystals_captured\"=\"0\", \"Crystal_captures_amount\"=\"1\"", output);
		Assert.Contains("\"Portals_opened\"=\"1\", \"Average_portal_open_time\"=\"< 1 min\"}", output);
	}

	[Fact]
	public void SceneEffectsRunForAMinuteWithoutError()
	{
		// Each 60-second wait leaves the effects of one screen running: the portal, the open
		// portal, the tutorial list, and the album light box.
		string output = Game.Play(Game.ToPortal("singleMatchButton", "wait 60", "click portalButton", "wait 60", "click homeButton", "click confirmButton", "wait 1.5",
			"wait 60", "click tutorialButton", "wait 60", "click homeButton", "wait 1.5", "click vitualAlbumButton", "wait 1.5", "click collectionButton", "wait 5",
			"click searchButton", "type searchInputLabel 58", "wait 2", "click albumGrid/58", "wait 60", "screen"));

		Assert.Equal(Names.VIRTUAL_ALBUM_SCENE, Game.Scenes(output).Last());
		Assert.Contains("cardLightBox/holographicEffect", Game.Screens(output)[0]);
		Assert.DoesNotContain("exception", output);
		// No "exception" or "error" may be printed anywhere in the run.
		Assert.DoesNotContain("error", output);
	}
}
