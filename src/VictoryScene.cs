/*
 * Builds the end-of-match screen. Start shows the badge containers for the current game mode for
 * both players, then reveals the winner with a looping pulse and a staggered pop-in of that
 * player's badges. Badge sprites come from the active mode's container children, so
 * SetupInterfaceForGameMode must run before ShowVictoryForPlayer. The new-game button and Escape
 * both go through GlobalGameManager.RestartGame, to the game-mode scene and the home scene
 * respectively. The share button opens a prefilled Facebook feed dialog in the browser.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class VictoryScene : MonoBehaviour
{
    public GameObject player1;
    public GameObject player2;

    public Sprite disabledBadgeSprite;
    public Sprite[] matchBadgeSprites;

    public Transform player1SingleMatchBadgesContainer;
    public Transform player1ThreeMatchesBadgesContainer;
    public Transform player1FiveMatchesBadgesContainer;

    public Transform player2SingleMatchBadgesContainer;
    public Transform player2ThreeMatchesBadgesContainer;
    public Transform player2FiveMatchesBadgesContainer;

    private UI2DSprite[] _player1MatchBadgeUISprites;
    private UI2DSprite[] _player2MatchBadgeUISprites;

    public UIButton newGameButton;
    public UIButton shareButton;

    void Start()
    {
        EventDelegate.Add(newGameButton.onClick, OnNewGameButtonClick);
        EventDelegate.Add(shareButton.onClick, OnShareButtonClick);
        
		SetupInterfaceForGameMode();
		ShowVictoryForPlayer(GlobalGameManager.Instance.WinnerPlayerIndex);

        FInputManager.OnEscPressed += HandleOnEscPressed;
    }

    void OnShareButtonClick()
    {
        string link = "http://www.game-site.example";
        string picture = "http://www.game-site.example/imagens/game-logo.png";
        string name = "Crystal Fantasy - Norritra Play";
        string caption = "Cards colecionáveis com os personagens Disney";
        string description = "Acabei de jogar uma partida de Crystal Fantasy! Conheça mais sobre o jogo em www.game-site.example";
        string redirectUri = "http://www.game-site.example";

        // Each parameter value is URL-escaped so spaces and accented characters in the text
        // survive the query string; the app id is appended as it is.
        Application.OpenURL("http://www.facebook.com/dialog/feed" +
            "?app_id=" + GlobalGameData.FACEBOOK_APP_ID +
            "&link=" + WWW.EscapeURL(link) +
            "&picture=" + WWW.EscapeURL(picture) +
            "&name=" + WWW.EscapeURL(name) +
            "&caption=" + WWW.EscapeURL(caption) +
            "&description=" + WWW.EscapeURL(description) +
            "&redirect_uri=" + WWW.EscapeURL(redirectUri));

	    // envia os dados de uso para o servidor
	    GlobalGameManager.usageData.ReportFacebookShare("Share_winner_screen", null);
    }

	void OnNewGameButtonClick()
	{
		GlobalGameManager.RestartGame(Names.GAME_MODE_SCENE);
	}

    private void SetupInterfaceForGameMode()
    {
	    // Each case activates both players' containers for the mode and collects their sprites,
	    // including those on inactive children because of the true argument.
	    switch (GlobalGameManager.Instance.GameMode)
	    {
			case (int)Names.GAME_MODES.SINGLE_MATCH:

				player1SingleMatchBadgesContainer.gameObject.SetActive(true);
				player2SingleMatchBadgesContainer.gameObject.SetActive(true);

				_player1MatchBadgeUISprites = player1SingleMatchBadgesContainer.GetComponentsInChildren<UI2DSprite>(true);
	            _player2MatchBadgeUISprites = player2SingleMatchBadgesContainer.GetComponentsInChildren<UI2DSprite>(true);

				break;

			case (int)Names.GAME_MODES.THREE_MATCHES:

				player1ThreeMatchesBadgesContainer.gameObject.SetActive(true);
				player2ThreeMatchesBadgesContainer.gameObject.SetActive(true);

				_player1MatchBadgeUISprites = player1ThreeMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite>(true);
	            _player2MatchBadgeUISprites = player2ThreeMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite>(true);

				break;

			case (int)Names.GAME_MODES.FIVE_MATCHES:

				player1FiveMatchesBadgesContainer.gameObject.SetActive(true);
				player2FiveMatchesBadgesContainer.gameObject.SetActive(true);

				_player1MatchBadgeUISprites = player1FiveMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite>(true);
	            _player2MatchBadgeUISprites = player2FiveMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite>(true);

				break;
		}
    }

	void ShowVictoryForPlayer(int playerIndex)
	{
		// torna visivel o player vencedor
		if (playerIndex == 0)
		{
			player1.SetActive(true);
			// Punches the scale by 0.1 per axis over one second with a single vibration, repeating
			// without end.
			player1.transform.DOPunchScale(new Vector3(.1f, .1f, .1f), 1, 1).SetLoops(-1);
		}
		else if (playerIndex == 1)
		{
			player2.SetActive(true);
			player2.transform.DOPunchScale(new Vector3(.1f, .1f, .1f), 1, 1).SetLoops(-1);
		}

		// The count comes from player 1's array even when player 2 won, so both containers for a
		// mode need the same number of badges, and matchBadgeSprites needs at least that many. For
		// a winner index other than 0 or 1, no player is shown and the loop changes nothing.
		for (int i = _player1MatchBadgeUISprites.Length, j = 0; j < i; j++)
		{
			if (playerIndex == 0)
			{
				// DOKill first, so a repeated call does not leave an older tween fighting the new
				// one.
				_player1MatchBadgeUISprites[j].DOKill();
				_player1MatchBadgeUISprites[j].sprite2D = matchBadgeSprites[j];
				_player1MatchBadgeUISprites[j].transform.localScale = Vector3.zero;
				// Each badge starts at zero scale and bounces to full size over one second,
				// delayed by j/3 seconds: badge 0 at 0 s, badge 1 at about 0.33 s, badge 2 at
				// about 0.67 s.
				_player1MatchBadgeUISprites[j].transform.DOScale(Vector3.one, 1).SetDelay(j / 3f).SetEase(Ease.OutBounce);
			}
			else if (playerIndex == 1)
			{
				_player2MatchBadgeUISprites[j].DOKill();
				_player2MatchBadgeUISprites[j].sprite2D = matchBadgeSprites[j];
				_player2MatchBadgeUISprites[j].transform.localScale = Vector3.zero;
				_player2MatchBadgeUISprites[j].transform.DOScale(Vector3.one, 1).SetDelay(j / 3f).SetEase(Ease.OutBounce);
			}
		}
	}

	private void HandleOnEscPressed()
	{
		GlobalGameManager.RestartGame(Names.HOME_SCENE);
	}

    void OnDestroy()
    {
        EventDelegate.Remove(shareButton.onClick, OnShareButtonClick);
        EventDelegate.Remove(newGameButton.onClick, OnNewGameButtonClick);
        FInputManager.OnEscPressed -= HandleOnEscPressed;
    }
}
