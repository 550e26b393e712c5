/*
 * Hosts the roulette and links it to the scene's buttons. The play button stays hidden until the
 * roulette reports a result, then pops in and starts the game when tapped. Both the back button
 * and Esc return to the game mode scene.
 */
using DG.Tweening;
using UnityEngine;

public class RouletteScene : MonoBehaviour
{
	public Roulette roulette;

	public UIButton backButton;

	public UIButton playButton;

	private void Start()
	{
		playButton.gameObject.SetActive(false);
		EventDelegate.Add(backButton.onClick, OnBackButtonClick);
		EventDelegate.Add(playButton.onClick, OnPlayButtonClick);
		roulette.onRouletteComplete += OnRouletteComplete;
   	   	FInputManager.OnEscPressed += HandleOnEscPressed;
	}

	private void HandleOnEscPressed()
	{
		Back();
	}

	private void OnBackButtonClick()
	{
		Back();
	}

	private void Back()
	{
		GlobalGameManager.Instance.sceneManager.LoadScene(Names.GAME_MODE_SCENE);
	}

	private void OnPlayButtonClick()
	{
		GlobalGameManager.StartGame();
	}

	private void OnRouletteComplete()
	{
		playButton.gameObject.SetActive(true);
		// UIButtonScale is switched off during the pop-in, since it and the DOScale tween both
		// drive localScale, and it is switched back on when the tween completes.
		playButton.gameObject.GetComponent<UIButtonScale>().enabled = false;
		// Starting from zero with an OutBack ease makes the button overshoot slightly before it
		// settles at full size.
		playButton.transform.localScale = Vector3.zero;
		playButton.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(delegate
		{
			playButton.gameObject.GetComponent<UIButtonScale>().enabled = true;
		});
	}

	private void OnDestroy()
	{
		EventDelegate.Remove(backButton.onClick, OnBackButtonClick);
		EventDelegate.Remove(playButton.onClick, OnPlayButtonClick);
		roulette.onRouletteComplete -= OnRouletteComplete;
		FInputManager.OnEscPressed -= HandleOnEscPressed;
	}
}
