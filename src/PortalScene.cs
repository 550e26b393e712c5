/*
 * Connects the portal screen's buttons and Esc key to a PortalManager and keeps the rest of the
 * screen in step with it. The portal button toggles the manager and then reads isActive to set up
 * either the open look (no tutorial button, larger hit area, player blocks out, portal music,
 * lowered background music) or the closed look. The manager's completion callbacks fade in the
 * matching tap hint, and the close callback also brings the player blocks back. Esc closes an open
 * portal and otherwise behaves like the home button.
 */
using DG.Tweening;
using UnityEngine;

public class PortalScene : MonoBehaviour
{
	public PlayerBlock player1Block;

	public PlayerBlock player2Block;

	public UIButton homeButton;

	public UIButton tutorialButton;

	public UIButton portalButton;

	public PortalManager portalManager;

	public SpriteRenderer toqueParaAbrir;

	public SpriteRenderer toqueParaFechar;

	private BoxCollider2D _portalButtonCollider;

	private void Start()
	{
		// Set before anything else on this screen opens or closes interface states.
		InterfaceStateMachine.Instance.closeStateExternalOverride = true;
		_portalButtonCollider = portalButton.GetComponent<BoxCollider2D>();
		EventDelegate.Add(homeButton.onClick, OnHomeButtonClick);
		EventDelegate.Add(tutorialButton.onClick, OnTutorialButtonClick);
		EventDelegate.Add(portalButton.onClick, OnPortalButtonClick);
		portalManager.onPortalOpenComplete += OnPortalOpenComplete;
		portalManager.onPortalCloseComplete += OnPortalCloseComplete;
		FInputManager.OnEscPressed += HandleOnEscPressed;
	}

	private void HandleOnEscPressed()
	{
		// With the portal open, Esc goes through the same toggle path as a button tap, so the
		// manager's animating guard still applies.
		if (portalManager.isActive)
		{
			OnPortalButtonClick();
		}
		else
		{
			OnHomeButtonClick();
		}
	}

	private void OnPortalOpenComplete()
	{
		toqueParaFechar.DOFade(1f, 0.5f);
	}

	private void OnPortalCloseComplete()
	{
		player1Block.TransitionIn();
		player2Block.TransitionIn();
		toqueParaAbrir.DOFade(1f, 0.5f);
	}

	private void OnHomeButtonClick()
	{
		// Home closes the first open dialog in this order: in-game tutorial, confirmation, winner
		// confirmation. Only when none of them is open does it ask whether to end the game.
		if (InterfaceStateMachine.Instance.IsStateActive(Names.IN_GAME_TUTORIAL_STATE))
		{
			InterfaceStateMachine.Instance.CloseState(Names.IN_GAME_TUTORIAL_STATE, false);
		}
		else if (InterfaceStateMachine.Instance.IsStateActive(StructureNames.CONFIRMATION_STATE))
		{
			InterfaceStateMachine.Instance.CloseState(StructureNames.CONFIRMATION_STATE, false);
		}
		else if (InterfaceStateMachine.Instance.IsStateActive(Names.WINNER_CONFIRMATION_STATE))
		{
			WinnerConfirmationState winnerConfirmationState = InterfaceStateMachine.Instance.GetState(Names.WINNER_CONFIRMATION_STATE) as WinnerConfirmationState;
			// The winner dialog's cancel action runs before its state is closed.
			winnerConfirmationState.cancelAction();
			InterfaceStateMachine.Instance.CloseState(Names.WINNER_CONFIRMATION_STATE, false);
		}
		else
		{
			InterfaceStateMachine.Instance.ShowConfirmationState("Tem certeza?", "Você quer mesmo encerrar este jogo?", OnConfirmationComplete, null);
		}
	}

	private void OnConfirmationComplete()
	{
		GlobalGameManager.CancelGame();
	}

	private void OnTutorialButtonClick()
    {
		GlobalGameManager.usageData.ReportInGameHelp();
        InterfaceStateMachine.Instance.AddState(Names.IN_GAME_TUTORIAL_STATE);
	}

	private void OnPortalButtonClick()
	{
		// Checked here as well as inside Toggle, so a tap during an animation leaves both the
		// manager and the UI unchanged.
		if (portalManager.isAnimating)
		{
			return;
		}
		portalManager.Toggle();
		// isActive is read after Toggle, so this branch reflects the state Toggle has just
		// produced.
		if (portalManager.isActive)
		{
			tutorialButton.gameObject.SetActive(false);
			// The open portal gets a 570 by 570 hit area so a tap anywhere on it closes it; 400 by
			// 400 is restored on close.
			_portalButtonCollider.size = new Vector2(570f, 570f);
			player1Block.TransitionOut();
			player2Block.TransitionOut();
			toqueParaAbrir.DOFade(0f, 0.5f);
			// Stopping before playing starts the looping portal track from the beginning on every
			// open.
			GlobalGameManager.Instance.music.StopAudio("PortalTrack");
			GlobalGameManager.Instance.music.PlayAudio("PortalTrack", true, 1f, 0f, 1f);
			GlobalGameManager.Instance.LowerMusicVolume();
		}
		else
		{
			tutorialButton.gameObject.SetActive(true);
			_portalButtonCollider.size = new Vector2(400f, 400f);
			toqueParaFechar.DOFade(0f, 0.5f);
			GlobalGameManager.Instance.music.FadeVolume("PortalTrack", 0f, 0.05f, false);
			GlobalGameManager.Instance.NormalizeMusicVolume();
		}
	}

	private void OnDestroy()
	{
		EventDelegate.Remove(homeButton.onClick, OnHomeButtonClick);
		EventDelegate.Remove(tutorialButton.onClick, OnTutorialButtonClick);
		// The manager and the static Esc event can outlive this component, so the handlers are
		// detached here.
		portalManager.onPortalOpenComplete -= OnPortalOpenComplete;
		portalManager.onPortalCloseComplete -= OnPortalCloseComplete;
		FInputManager.OnEscPressed -= HandleOnEscPressed;
	}
}
