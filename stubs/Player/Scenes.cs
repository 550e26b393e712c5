// Part of the console player that stands in for the Unity host: the scenes, built in code (engine
// scenes are not written as files). Each holds the structure that every scene has, then its scene
// script and the objects that the script binds, with the values that the scene would set.
using UnityEngine;
using com.fenvolix;
using static Ui;

public static class Scenes
{
	public static void Register()
	{
		Engine.RegisterScene(Names.CRYSTAL_FANTASY_SPLASH_SCENE, Splash);
		Engine.RegisterScene(Names.STRUCTURE_SCENE, () =>
		{
			Structure();
			Add<SceneLoader>(null, "sceneLoader");
		});
		Engine.RegisterScene(Names.HOME_SCENE, Home);
		Engine.RegisterScene(Names.GAME_MODE_SCENE, () =>
		{
			Structure();
			GameModeScene scene = Add<GameModeScene>(null, "gameModeScene");
			scene.singleMatchButton = Button(scene.gameObject, "singleMatchButton");
			scene.threeMatchesButton = Button(scene.gameObject, "threeMatchesButton");
			scene.fiveMatchesButton = Button(scene.gameObject, "fiveMatchesButton");
			scene.homeButton = Button(scene.gameObject, "homeButton");
		});
		Engine.RegisterScene(Names.ROULETTE_SCENE, Roulette);
		Engine.RegisterScene(Names.PORTAL_SCENE, Portal);
		Engine.RegisterScene(Names.VICTORY_SCENE, Victory);
		Engine.RegisterScene(Names.VIRTUAL_ALBUM_COLLECTION_SCENE, () =>
		{
			Structure();
			VirtualAlbumCollectionScene scene = Add<VirtualAlbumCollectionScene>(null, "virtualAlbumCollectionScene");
			scene.homeButton = Button(scene.gameObject, "homeButton");
			scene.collectionButton = Button(scene.gameObject, "collectionButton");
			scene.newCollectionButton = Button(scene.gameObject, "newCollectionButton");
		});
		Engine.RegisterScene(Names.VIRTUAL_ALBUM_SCENE, Album);
		Engine.RegisterScene(Names.TUTORIAL_SCENE, Tutorial);
	}

	/// <summary>
	/// What every scene holds: the camera, the global manager with its data and sounds, the scene
	/// manager with its transition (covering the screen until the scene starts) and the back key,
	/// the interface state machine and the container of its states.
	/// </summary>
	private static void Structure()
	{
		Add<Camera>(null, "Main Camera").tag = "MainCamera";

		GameObject manager = Go("GlobalGameManager");
		GlobalGameManager global = manager.AddComponent<GlobalGameManager>();
		global.globalGameData = manager.GetComponent<GlobalGameData>();
		global.gameUsageData = manager.AddComponent<GameUsageData>();
		Audio(manager, AudioManager.Type.Music, "Audio/Music/", Names.MAIN_TRACK, "PortalTrack");
		Audio(manager, AudioManager.Type.SoundFx, "Audio/SoundFx/", "Button", "Confirmation", "MatchWonConfirmation", "MatchWon", "GameWon",
			"CrystalCollect", "RoulleteSpinningIn", "RoulleteSpinningOut");

		GameObject scene = Go(StructureNames.SCENE_MANAGER);
		scene.tag = StructureTags.SCENE_MANAGER;
		scene.AddComponent<FInputManager>();
		scene.AddComponent<SceneManager>().transitionManager = Transition(scene, 1);

		Go(StructureNames.INTERFACE_STATE_MACHINE).AddComponent<InterfaceStateMachine>();
		GameObject states = Go("states");
		states.tag = StructureTags.STATES_CONTAINER;
		states.AddComponent<UIPanel>();
	}

	private static AudioManager Audio(GameObject go, AudioManager.Type type, string folder, params string[] names)
	{
		AudioManager audio = go.AddComponent<AudioManager>();
		audio.type = type;
		audio.audioFolder = folder;
		audio.audioNames = names;
		return audio;
	}

	private static TransitionManager Transition(GameObject go, float alpha)
	{
		TransitionManager transition = go.AddComponent<TransitionManager>();
		transition.transitionSprite = Sprite(go, "transitionSprite");
		transition.transitionSprite.alpha = alpha;
		return transition;
	}

	private static void Splash()
	{
		Structure();
		GameObject splash = Go("splash");
		splash.AddComponent<CrystalFantasySplashScene>();
		splash.AddComponent<SplashManager>().nextSceneName = Names.STRUCTURE_SCENE;
		Sprite(splash, "logo");
	}

	private static void Home()
	{
		Structure();
		HomeScene scene = Add<HomeScene>(null, "homeScene");
		scene.newGameButton = Button(scene.gameObject, "newGameButton");
		scene.vitualAlbumButton = Button(scene.gameObject, "vitualAlbumButton");
		scene.tutorialButton = Button(scene.gameObject, "tutorialButton");
		scene.buyOnlineButton = Button(scene.gameObject, "buyOnlineButton");

		GameObject background = Go("background");
		background.AddComponent<MeshFilter>();
		background.AddComponent<MeshSurface>();
		background.AddComponent<MeshDistortion>();

		QuickMenu menu = Sprite(null, "quickMenu").gameObject.AddComponent<QuickMenu>();
		menu.gameObject.AddComponent<BoxCollider2D>();
		menu.homeButton = Button(menu.gameObject, "homeButton");
		menu.scoreButton = Button(menu.gameObject, "scoreButton");
		menu.muteButton = Button(menu.gameObject, "muteButton");
		menu.homeButton.transform.localPosition = new Vector3(0, -100, 0);
		menu.scoreButton.transform.localPosition = new Vector3(0, -200, 0);
		menu.muteButton.transform.localPosition = new Vector3(0, -300, 0);
		menu.muteIcon = Sprite(menu.muteButton.gameObject, "muteIcon");
		menu.muteOnSprite = Art("soundOn");
		menu.muteOffSprite = Art("soundOff");
	}

	private static void Roulette()
	{
		Structure();
		RouletteScene scene = Add<RouletteScene>(null, "rouletteScene");
		scene.backButton = Button(scene.gameObject, "backButton");
		scene.playButton = Button(scene.gameObject, "playButton");
		scene.playButton.gameObject.AddComponent<UIButtonScale>();

		Roulette roulette = Sprite(null, "roulette").gameObject.AddComponent<Roulette>();
		roulette.gameObject.AddComponent<BoxCollider2D>();
		scene.roulette = roulette;
		GameObject wheel = roulette.gameObject;
		roulette.pointer = Sprite(wheel, "pointer");
		roulette.pointerParticlesContainer = Go("pointerParticlesContainer", wheel).transform;
		roulette.pointerParticles = Particles(roulette.pointerParticlesContainer.gameObject, "pointerParticles");
		roulette.rainbow = Sprite(wheel, "rainbow").gameObject.AddComponent<RotateObject>();
		roulette.rainbowParticlesContainer = Add<RotateObject>(wheel, "rainbowParticlesContainer");
		Particles(roulette.rainbowParticlesContainer.gameObject, "rainbowParticles1");
		Particles(roulette.rainbowParticlesContainer.gameObject, "rainbowParticles2");
		roulette.quemComeca = Sprite(wheel, "quemComeca");
		roulette.toqueDescubra = Sprite(wheel, "toqueDescubra");
		roulette.player1 = Sprite(wheel, "player1");
		roulette.player2 = Sprite(wheel, "player2");
	}

	private static void Portal()
	{
		Structure();
		Add<SceneGame>(null, "sceneGame");
		PortalScene scene = Add<PortalScene>(null, "portalScene");
		GameObject root = scene.gameObject;
		scene.player1Block = PlayerBlock(root, "player1Block", 0, -600);
		scene.player2Block = PlayerBlock(root, "player2Block", 1, 600);
		scene.homeButton = Button(root, "homeButton");
		scene.tutorialButton = Button(root, "tutorialButton");
		scene.portalButton = Button(root, "portalButton");
		scene.toqueParaAbrir = Add<SpriteRenderer>(root, "toqueParaAbrir");
		scene.toqueParaAbrir.sprite = Art("toqueParaAbrir");
		scene.toqueParaFechar = Add<SpriteRenderer>(root, "toqueParaFechar");
		scene.toqueParaFechar.sprite = Art("toqueParaFechar");
		scene.toqueParaFechar.color = new Color(1, 1, 1, 0);
		Toggle(root, "muteToggle").gameObject.AddComponent<MuteButton>();
		Go("batteryLevelIndicatorBar").AddComponent<BatteryLevelIndicatorBar>();

		PortalManager portal = Add<PortalManager>(null, "portalManager");
		scene.portalManager = portal;
		GameObject manager = portal.gameObject;
		portal.portalShutterParticleSystem = Particles(manager, "portalShutterParticleSystem");
		portal.airPortalParticleSystem = Particles(manager, "airPortalParticleSystem");
		portal.waterPortalParticleSystem = Particles(manager, "waterPortalParticleSystem");
		portal.earthPortalParticleSystem = Particles(manager, "earthPortalParticleSystem");
		portal.airPortalColor = new Color32(210, 235, 255, 255);
		portal.waterPortalColor = new Color32(70, 130, 255, 255);
		portal.earthPortalColor = new Color32(150, 110, 60, 255);
		portal.portalMask = Add<SpriteRenderer>(manager, "portalMask");
		portal.transitionPortalMask = Add<SpriteRenderer>(manager, "transitionPortalMask");
		portal.portalMask.color = portal.transitionPortalMask.color = portal.defaultPortalColor;
		portal.portalContainer = Go("portalContainer", manager).transform;

		UIViewport viewport = Add<UIViewport>(manager, "shutterCamera");
		viewport.topLeft = Go("topLeft", manager).transform;
		viewport.bottomRight = Go("bottomRight", manager).transform;
		viewport.topLeft.localPosition = new Vector3(-3, 3, 0);
		viewport.bottomRight.localPosition = new Vector3(3, -3, 0);
		portal.shutterCamera = viewport.camera;
		portal.shutter = Sprite(viewport.gameObject, "shutter").gameObject.AddComponent<Shutter>();
		portal.shutter.shutterPartPrefab = Prefabs.shutterPart;
	}

	/// <summary>
	/// A player's panel, anchored to its side of the screen; offset is how far it slides out.
	/// </summary>
	private static PlayerBlock PlayerBlock(GameObject parent, string name, int index, int offset)
	{
		GameObject go = Go(name, parent);
		UIWidget widget = go.AddComponent<UIWidget>();
		widget.leftAnchor.Set(index, index == 0 ? 40 : -440);
		widget.rightAnchor.Set(index, index == 0 ? 440 : -40);
		PlayerBlock block = go.AddComponent<PlayerBlock>();
		block.playerIndex = index;
		block.horizontalOffsetForAnimation = offset;
		block.animationTime = 0.5f;
		block.delayTime = 0.1f;
		block.playerNameLabel = Label(go, "playerNameLabel");
		block.disabledBadgeSprite = Art("disabledBadge");
		block.matchBadgeSprites = MatchBadgeSprites();
		block.singleMatchBadgesContainer = Badges(go, "singleMatchBadgesContainer", 1);
		block.threeMatchesBadgesContainer = Badges(go, "threeMatchesBadgesContainer", 3);
		block.fiveMatchesBadgesContainer = Badges(go, "fiveMatchesBadgesContainer", 5);
		block.yellowCrystalToggle = Crystal(go, "yellowCrystalToggle", out block.yellowCrystal, "yellowCrystal");
		block.blueCrystalToggle = Crystal(go, "blueCrystalToggle", out block.blueCrystal, "blueCrystal");
		block.redCrystalToggle = Crystal(go, "redCrystalToggle", out block.redCrystal, "redCrystal");
		return block;
	}

	/// <summary>
	/// A crystal's toggle, whose active sprite bursts with particles, and the crystal that glows.
	/// </summary>
	private static UIToggle Crystal(GameObject parent, string toggleName, out UI2DSprite crystal, string crystalName)
	{
		UIToggle toggle = Toggle(parent, toggleName);
		toggle.activeSprite.gameObject.AddComponent<ParticleSystem>();
		crystal = Sprite(parent, crystalName);
		crystal.gameObject.AddComponent<ParticleSystem>();
		return toggle;
	}

	private static void Victory()
	{
		Structure();
		VictoryScene scene = Add<VictoryScene>(null, "victoryScene");
		GameObject root = scene.gameObject;
		scene.player1 = Sprite(root, "player1", "player1Winner").gameObject;
		scene.player2 = Sprite(root, "player2", "player2Winner").gameObject;
		scene.player1.SetActive(false);
		scene.player2.SetActive(false);
		scene.disabledBadgeSprite = Art("disabledBadge");
		scene.matchBadgeSprites = MatchBadgeSprites();
		scene.player1SingleMatchBadgesContainer = Badges(root, "player1SingleMatchBadgesContainer", 1);
		scene.player1ThreeMatchesBadgesContainer = Badges(root, "player1ThreeMatchesBadgesContainer", 3);
		scene.player1FiveMatchesBadgesContainer = Badges(root, "player1FiveMatchesBadgesContainer", 5);
		scene.player2SingleMatchBadgesContainer = Badges(root, "player2SingleMatchBadgesContainer", 1);
		scene.player2ThreeMatchesBadgesContainer = Badges(root, "player2ThreeMatchesBadgesContainer", 3);
		scene.player2FiveMatchesBadgesContainer = Badges(root, "player2FiveMatchesBadgesContainer", 5);
		scene.newGameButton = Button(root, "newGameButton");
		scene.shareButton = Button(root, "shareButton");
		Button(root, "homeButton").gameObject.AddComponent<ChangeSceneButton>().sceneName = Names.HOME_SCENE;
	}

	private static void Album()
	{
		Structure();
		VirtualAlbumScene scene = Add<VirtualAlbumScene>(null, "virtualAlbumScene");
		GameObject root = scene.gameObject;
		scene.backButton = Button(root, "backButton");
		scene.searchButton = Button(root, "searchButton");
		scene.searchContainer = Go("searchContainer", root);
		scene.searchInputLabel = Add<UIInput>(scene.searchContainer, "searchInputLabel");
		scene.searchInputLabel.gameObject.AddComponent<BoxCollider2D>();
		scene.searchInputLabel.label = Label(scene.searchInputLabel.gameObject, "label");
		scene.searchInputPlaceholder = Label(scene.searchContainer, "searchInputPlaceholder", "NÚMERO OU NOME");
		scene.searchMatchFoundSprite = Sprite(scene.searchContainer, "searchMatchFoundSprite");
		scene.seachMatchFoundColor = Color.green;
		scene.seachMatchNotFoundColor = Color.red;

		UIScrollView scrollView = Add<UIScrollView>(null, "albumScrollView");
		scrollView.GetComponent<UIPanel>().clipSize = new Vector2(1000, 400);
		UIGrid grid = Add<UIGrid>(scrollView.gameObject, "albumGrid");
		grid.cellWidth = 240;

		CardLightBox lightBox = Add<CardLightBox>(null, "cardLightBox");
		GameObject box = lightBox.gameObject;
		box.AddComponent<UIPanel>();
		Transition(box, 0);
		lightBox.cardUITexture = Add<UITexture>(box, "cardUITexture");
		lightBox.cardUITexture.width = 512;
		lightBox.cardUITexture.height = 700;
		lightBox.cardNameLabel = Label(box, "cardNameLabel");
		lightBox.cardAmountLabel = Label(box, "cardAmountLabel");
		lightBox.cardCollectionLabel = Label(box, "cardCollectionLabel");
		lightBox.cardIndexLabel = Label(box, "cardIndexLabel");
		lightBox.cardTypeUISprite = Add<UI2DSprite>(box, "cardTypeUISprite");
		lightBox.cardDiamondTypeSprite = Art("diamondType");
		lightBox.cardStarTypeSprite = Art("starType");
		lightBox.addButton = Button(box, "addButton");
		lightBox.removeButton = Button(box, "removeButton");
		lightBox.closeButton = Button(box, "closeButton");
		lightBox.shareCardButton = Button(box, "shareCardButton");
		lightBox.screenButton = Button(box, "screenButton");
		lightBox.holographicEffect = Prefabs.Holographic(box, "holographicEffect");
		lightBox.uiRoot = Add<UIRoot>(null, "uiRoot");

		AlbumCards cards = Add<AlbumCards>(null, "albumCards");
		cards.cardPrefab = Prefabs.card;
		cards.albumGrid = grid;
		cards.albumScrollView = scrollView;
		cards.centerOnChild = grid.gameObject.AddComponent<UICenterOnChild>();
		cards.cardLightBox = lightBox;
		scene.albumCards = cards;
		scene.cardLightBox = lightBox;
	}

	private static void Tutorial()
	{
		Structure();
		TutorialScene scene = Add<TutorialScene>(null, "tutorialScene");
		scene.homeButton = Button(scene.gameObject, "homeButton");
		scene.playButton = Button(scene.gameObject, "playButton");

		UIScrollView scrollView = Add<UIScrollView>(null, "tutorialScrollView");
		scrollView.GetComponent<UIPanel>().clipSize = new Vector2(1000, 400);
		TutorialItemsSlider slider = Add<TutorialItemsSlider>(null, "tutorialItemsSlider");
		slider.itemPrefab = Prefabs.tutorialItem;
		slider.tutorialScrollView = scrollView;
		slider.itemsGrid = Add<UIGrid>(scrollView.gameObject, "itemsGrid");
		slider.itemsGrid.cellWidth = 400;
		slider.centerOnChild = slider.itemsGrid.gameObject.AddComponent<UICenterOnChild>();
		slider.leftArrow = Sprite(slider.gameObject, "leftArrow").gameObject;
		slider.rightArrow = Sprite(slider.gameObject, "rightArrow").gameObject;
		slider.itemsThumbs = Arts("tutorialThumb1", "tutorialThumb2", "tutorialThumb3");
		scene.tutorialItemsSlider = slider;

		TutorialAudioAndSubtitles subtitles = Add<TutorialAudioAndSubtitles>(null, "tutorialAudioAndSubtitles");
		subtitles.tutorialAudioManager = Audio(subtitles.gameObject, AudioManager.Type.SoundFx, "Audio/Tutorials/", "1", "2", "3");
		scene.tutorialAudioAndSubtitles = subtitles;

		TutorialPlayer player = Add<TutorialPlayer>(null, "tutorialPlayer");
		GameObject playerRoot = player.gameObject;
		player.tutorialAudioAndSubtitles = subtitles;
		player.tutorialAnimationContainer = Go("tutorialAnimationContainer", playerRoot).transform;
		player.interfaceItems = new[] { scene.homeButton.gameObject, scene.playButton.gameObject, scrollView.gameObject, slider.gameObject };
		subtitles.tutorialTitleLabel = Label(playerRoot, "tutorialTitleLabel");
		subtitles.tutorialSubtitlesLabel = Label(playerRoot, "tutorialSubtitlesLabel");
		slider.tutorialPlayer = player;
		scene.tutorialPlayer = player;

		TutorialPlayerInterface controls = Add<TutorialPlayerInterface>(playerRoot, "playerInterface");
		controls.gameObject.AddComponent<UIWidget>();
		GameObject bar = controls.gameObject;
		controls.player = player;
		player.playerInterface = controls;
		controls.hoverButton = Button(playerRoot, "hoverButton");
		controls.closeButton = Button(bar, "closeButton");
		controls.playerStatusIcon = Add<UI2DSprite>(bar, "playerStatusIcon");
		controls.playerStatusButton = Button(bar, "playerStatusButton");
		controls.playStatusIconSprite = Art("playIcon");
		controls.pauseStatusIconSprite = Art("pauseIcon");
		controls.restartStatusIconSprite = Art("restartIcon");
		controls.nextButton = Button(bar, "nextButton");
		controls.previousButton = Button(bar, "previousButton");

		TutorialTransitionController transition = Add<TutorialTransitionController>(null, "tutorialTransition");
		transition.transitionSprite = Sprite(transition.gameObject, "transitionSprite");
		transition.transitionSprite.alpha = 0;
		transition.transitionInMaterial = new Material("transitionIn");
		transition.transitionOutMaterial = new Material("transitionOut");
	}
}
