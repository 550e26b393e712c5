/*
 * Menu scene script that turns three buttons into a choice of game mode and sends both the home
 * button and the Esc key back to the home scene. Start subscribes the button callbacks and the
 * FInputManager Esc handler, and OnDestroy removes each of them again. Mode selection is handed
 * straight to GlobalGameManager.SetupGameMode, which this script does not follow up with a scene
 * load.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameModeScene : MonoBehaviour {
	public UIButton singleMatchButton;
	public UIButton threeMatchesButton;
	public UIButton fiveMatchesButton;
	public UIButton homeButton;

	void Start () {
		EventDelegate.Add (singleMatchButton.onClick, OnSingleMatchButtonClick);
		EventDelegate.Add (threeMatchesButton.onClick, OnThreeMatchesButtonClick);
		EventDelegate.Add (fiveMatchesButton.onClick, OnFiveMatchesButtonClick);
		EventDelegate.Add (homeButton.onClick, OnHomeButtonClick);

		// OnEscPressed is reached through the type name, so it is a static event; the matching
		// unsubscribe in OnDestroy keeps it from holding onto this component after the scene is
		// gone.
		FInputManager.OnEscPressed += HandleOnEscPressed;
	}

	private void HandleOnEscPressed ()
	{
		GlobalGameManager.Instance.sceneManager.LoadScene (Names.HOME_SCENE);
	}

	void OnHomeButtonClick() {
		GlobalGameManager.Instance.sceneManager.LoadScene (Names.HOME_SCENE);
	}

	void OnSingleMatchButtonClick() {
		SetupGameMode (Names.GAME_MODES.SINGLE_MATCH);
	}

	void OnThreeMatchesButtonClick() {
		SetupGameMode (Names.GAME_MODES.THREE_MATCHES);
	}

	void OnFiveMatchesButtonClick() {
		SetupGameMode (Names.GAME_MODES.FIVE_MATCHES);
	}

	void SetupGameMode(Names.GAME_MODES gameMode) {
		GlobalGameManager.SetupGameMode (gameMode);
	}

	void OnDestroy () {
		FInputManager.OnEscPressed -= HandleOnEscPressed;

		EventDelegate.Remove (singleMatchButton.onClick, OnSingleMatchButtonClick);
		EventDelegate.Remove (threeMatchesButton.onClick, OnThreeMatchesButtonClick);
		EventDelegate.Remove (fiveMatchesButton.onClick, OnFiveMatchesButtonClick);
		EventDelegate.Remove (homeButton.onClick, OnHomeButtonClick);
	}

}
