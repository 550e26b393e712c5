/*
 * Home menu script in which each of four buttons logs an analytics event. Three of them then load
 * a scene through the global scene manager, and the fourth opens an external store page. The click
 * callbacks are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeScene : MonoBehaviour {
	public UIButton newGameButton;
	public UIButton vitualAlbumButton;
	public UIButton tutorialButton;
	public UIButton buyOnlineButton;

	// Use this for initialization
	void Start () {
		EventDelegate.Add (newGameButton.onClick, OnNewGameButtonClick);
		EventDelegate.Add (vitualAlbumButton.onClick, OnVirtualAlbumButtonClick);
		EventDelegate.Add (tutorialButton.onClick, OnTutorialButtonClick);
		EventDelegate.Add (buyOnlineButton.onClick, OnBuyOnlineButtonClick);
	}

	void OnBuyOnlineButtonClick() {
		Flurry.LogEvent("Home_comprar_online");

		// Opens the page outside the app; the query string carries campaign-tracking parameters
		// for the visit.
		Application.OpenURL ("http://www.store.example/crystal-fantasy?utm_source=app-cf&utm_medium=app&utm_campaign=loja&utm_content=botao-comprar");
	}

	void OnNewGameButtonClick() {
		Flurry.LogEvent ("Home_jogar");
		GlobalGameManager.Instance.sceneManager.LoadScene (Names.GAME_MODE_SCENE);
	}

	void OnVirtualAlbumButtonClick() {
		Flurry.LogEvent("Home_album_virtual");
		GlobalGameManager.Instance.sceneManager.LoadScene (Names.VIRTUAL_ALBUM_COLLECTION_SCENE);
	}

	void OnTutorialButtonClick() {
		Flurry.LogEvent("Home_tutorial");
		GlobalGameManager.Instance.sceneManager.LoadScene (Names.TUTORIAL_SCENE);
	}

	/// <summary>
	/// Removes the same delegates that Start added, so the buttons keep no callbacks into this
	/// destroyed component.
	/// </summary>
	void OnDestroy () {
		EventDelegate.Remove (newGameButton.onClick, OnNewGameButtonClick);
		EventDelegate.Remove (vitualAlbumButton.onClick, OnVirtualAlbumButtonClick);
		EventDelegate.Remove (tutorialButton.onClick, OnTutorialButtonClick);
		EventDelegate.Remove (buyOnlineButton.onClick, OnBuyOnlineButtonClick);
	}
}
