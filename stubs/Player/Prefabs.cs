// Part of the console player that stands in for the Unity host: the prefabs, built in code and
// registered under the Resources paths that the scripts load, and the ones that scene fields hold.
using UnityEngine;
using com.fenvolix;
using static Ui;

public static class Prefabs
{
	public static void Register()
	{
		string states = StructureNames.PREFABS_FOLDER + StructureNames.STATES_FOLDER;
		Resources.RegisterPrefab(states + StructureNames.PAUSE_STATE, GameObject.Prefab(StructureNames.PAUSE_STATE, root =>
		{
			PauseState state = Overlay<PauseState>(root);
			state.quitButton = Button(state.box.gameObject, "quitButton");
		}));
		Resources.RegisterPrefab(states + StructureNames.CONFIRMATION_STATE, GameObject.Prefab(StructureNames.CONFIRMATION_STATE, root =>
		{
			ConfirmationState state = Overlay<ConfirmationState>(root);
			GameObject box = state.box.gameObject;
			state.titleLabel = Label(box, "titleLabel");
			state.descriptionLabel = Label(box, "descriptionLabel");
			state.confirmButton = Button(box, "confirmButton");
			state.cancelButton = Button(box, "cancelButton");
		}));
		Resources.RegisterPrefab(states + Names.WINNER_CONFIRMATION_STATE, GameObject.Prefab(Names.WINNER_CONFIRMATION_STATE, root =>
		{
			WinnerConfirmationState state = Overlay<WinnerConfirmationState>(root);
			GameObject box = state.box.gameObject;
			state.titleLabel = Label(box, "titleLabel");
			state.descriptionLabel = Label(box, "descriptionLabel");
			state.confirmButton = Button(box, "confirmButton");
			state.cancelButton = Button(box, "cancelButton");
			state.disabledBadgeSprite = Art("disabledBadge");
			state.matchBadgeSprites = MatchBadgeSprites();
			state.singleMatchBadgesContainer = Badges(box, "singleMatchBadgesContainer", 1);
			state.threeMatchesBadgesContainer = Badges(box, "threeMatchesBadgesContainer", 3);
			state.fiveMatchesBadgesContainer = Badges(box, "fiveMatchesBadgesContainer", 5);
		}));
		Resources.RegisterPrefab(states + Names.SCORE_STATE, GameObject.Prefab(Names.SCORE_STATE, root =>
		{
			ScoreState state = Overlay<ScoreState>(root);
			root.AddComponent<BoxCollider2D>();
			GameObject box = state.box.gameObject;
			state.backButton = Button(box, "backButton");
			state.disabledBadgeSprite = Art("disabledBadge");
			state.matchBadgeSprites = MatchBadgeSprites();
			state.player1SingleMatchBadgesContainer = Badges(box, "player1SingleMatchBadgesContainer", 1);
			state.player1ThreeMatchesBadgesContainer = Badges(box, "player1ThreeMatchesBadgesContainer", 3);
			state.player1FiveMatchesBadgesContainer = Badges(box, "player1FiveMatchesBadgesContainer", 5);
			state.player2SingleMatchBadgesContainer = Badges(box, "player2SingleMatchBadgesContainer", 1);
			state.player2ThreeMatchesBadgesContainer = Badges(box, "player2ThreeMatchesBadgesContainer", 3);
			state.player2FiveMatchesBadgesContainer = Badges(box, "player2FiveMatchesBadgesContainer", 5);
		}));
		Resources.RegisterPrefab(states + Names.IN_GAME_TUTORIAL_STATE, GameObject.Prefab(Names.IN_GAME_TUTORIAL_STATE, root =>
		{
			InGameTutorial state = Overlay<InGameTutorial>(root);
			state.screenButton = Button(root, "screenButton");
		}));
		Resources.RegisterPrefab(states + StructureNames.FACEBOOK_OVERLAY_STATE, GameObject.Prefab(StructureNames.FACEBOOK_OVERLAY_STATE, root => Overlay<FacebookOverlayState>(root)));
		Resources.RegisterPrefab(states + StructureNames.GOOGLE_PLAY_OVERLAY_STATE, GameObject.Prefab(StructureNames.GOOGLE_PLAY_OVERLAY_STATE, root => Overlay<BaseState>(root)));

		Resources.RegisterPrefab(SceneManager.PRELOADER_PREFAB, GameObject.Prefab("Preloader", root =>
		{
			root.AddComponent<UIWidget>();
			UIProgressBar bar = root.AddComponent<UIProgressBar>();
			bar.foregroundWidget = Sprite(root, "foregroundWidget", "progress");
			root.AddComponent<Preloader>().bar = bar;
			root.AddComponent<LoadingPhrases>().loadingPhrasesLabel = Label(root, "loadingPhrasesLabel");
		}));
		foreach (string portal in new[] { Names.AIR_PORTAL, Names.WATER_PORTAL, Names.EARTH_PORTAL })
		{
			Resources.RegisterPrefab(PortalManager.PORTALS_FOLDER + portal, GameObject.Prefab(portal, root => root.AddComponent<SpriteRenderer>().sprite = Art(portal)));
		}
		for (int fileIndex = 1; fileIndex <= 3; fileIndex++)
		{
			string name = Names.TUTORIAL_FILE_NAME + fileIndex;
			Resources.RegisterPrefab(StructureNames.PREFABS_FOLDER + Names.TUTORIAL_PREFABS_RESOURCES_FOLDER + name, GameObject.Prefab(name, root => root.AddComponent<Animator>()));
		}
	}

	/// <summary>
	/// A state with its dimming overlay and the box that holds its content.
	/// </summary>
	private static T Overlay<T>(GameObject root) where T : BaseState
	{
		T state = root.AddComponent<T>();
		state.overlay = Sprite(root, "overlay");
		state.box = Go("box", root).transform;
		return state;
	}

	public static readonly GameObject shutterPart = GameObject.Prefab("shutterPart", root => Go("blade", root));

	public static readonly GameObject card = GameObject.Prefab("card", root =>
	{
		UITexture texture = root.AddComponent<UITexture>();
		texture.width = 219;
		texture.height = 300;
		root.AddComponent<BoxCollider2D>();
		root.AddComponent<UIButton>();
		root.AddComponent<UIDragScrollView>();
		Card card = root.AddComponent<Card>();
		card.inactiveCardContainer = Add<UIWidget>(root, "inactiveCardContainer");
		card.inactiveCardUISprite = Sprite(root, "inactiveCardUISprite", "inactiveCard");
		card.numberLabel = Label(root, "numberLabel");
		card.nameLabel = Label(root, "nameLabel");
		card.interfaceContainer = Add<UIWidget>(root, "interfaceContainer");
		card.addButton = Button(card.interfaceContainer.gameObject, "addButton");
		card.removeButton = Button(card.interfaceContainer.gameObject, "removeButton");
		card.cardsAmountLabel = Label(card.interfaceContainer.gameObject, "cardsAmountLabel");
		card.cardHolographic = Holographic(root, "cardHolographic");
	});

	public static readonly GameObject tutorialItem = GameObject.Prefab("tutorialItem", root =>
	{
		root.AddComponent<UI2DSprite>().sprite2D = Art("tutorialItem");
		root.AddComponent<BoxCollider2D>();
		root.AddComponent<UIButton>();
		root.AddComponent<UIButtonScale>();
		root.AddComponent<UIDragScrollView>();
		TutorialItem item = root.AddComponent<TutorialItem>();
		item.tutorialThumbUISprite = Add<UI2DSprite>(root, "tutorialThumbUISprite");
		item.titleLabel = Label(root, "titleLabel");
		item.playButton = Button(root, "playButton");
	});

	/// <summary>
	/// The holographic shine, hidden until a script shows it.
	/// </summary>
	public static NGUISpriteYoyoAnimator Holographic(GameObject parent, string name)
	{
		GameObject go = Go(name, parent, false);
		go.AddComponent<UI2DSprite>().sprite2D = Art("holographic1");
		NGUISpriteYoyoAnimator animator = go.AddComponent<NGUISpriteYoyoAnimator>();
		animator.frames = Arts("holographic1", "holographic2", "holographic3", "holographic4");
		return animator;
	}
}
