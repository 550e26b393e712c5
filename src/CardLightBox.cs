/*
 * Shows one album card full screen. Card opens it, and the close button, the background button or
 * Esc close it. Open fills the labels and runs TransitionIn, which starts the transition manager,
 * switches to portrait, enables the panel, sets the texture and ends the transition. TransitionOut
 * reverses these steps, centers the album on the card again, and deactivates the object once the
 * transition manager reports completion. Add and remove go through the Card, so the album and the
 * saved counts stay in step.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CardLightBox : MonoBehaviour
{
	public UIWidget[] elements;
	
	public UILabel cardNameLabel;
	public UILabel cardAmountLabel;
	
	public UIButton addButton;
	public UIButton removeButton;
	public UIButton closeButton;
	public UIButton shareCardButton;
	
	public UITexture cardUITexture;
	
	public UILabel cardCollectionLabel;
	public UILabel cardIndexLabel;
	public UI2DSprite cardTypeUISprite;
	
	public Sprite cardDiamondTypeSprite;
	public Sprite cardStarTypeSprite;
	
	public UIRoot uiRoot;
	
	private int _cardWidth = 512;
	private int _cardHeight = 700;
	
	private UIPanel _panel;
	private TransitionManager _transitionManager;
	
	private Card _activeCard;
	private bool _isAnimating;
	
	public int savedCardsAmount;
	public NGUISpriteYoyoAnimator holographicEffect;

	public UIButton screenButton;
	
	/// <summary>
	/// Starts hidden: the panel is disabled and the object stays inactive until Open.
	/// </summary>
	void Start()
	{
		_panel = GetComponent<UIPanel>();
		_transitionManager = GetComponent<TransitionManager>();
		_transitionManager.transitionTime = 0.3f;
		_transitionManager.transitionSprite.enabled = false;
		
		_panel.enabled = false;
		gameObject.SetActive(false);
		
		EventDelegate.Add(screenButton.onClick, OnCloseButtonClick);
		EventDelegate.Add(closeButton.onClick, OnCloseButtonClick);
		EventDelegate.Add(shareCardButton.onClick, OnShareButtonClick);
		EventDelegate.Add(addButton.onClick, OnAddButtonClick);
		EventDelegate.Add(removeButton.onClick, OnRemoveButtonClick);
	}
	
	private void HandleOnEscPressed()
	{
		Close();
	}
	
	private void OnAddButtonClick()
	{
		// The card clamps, saves and reports the change; the label is then read back from the
		// card.
		_activeCard.AddSavedCard();
		cardAmountLabel.text = _activeCard.savedCardsAmount.ToString();
	}
	
	private void OnRemoveButtonClick()
	{
		_activeCard.RemoveSavedCard();
		cardAmountLabel.text = _activeCard.savedCardsAmount.ToString();
	}

	private void OnShareButtonClick()
	{
		var domainLink = "http://www.cardalbum.example";
		var cardImageLink = "http://www.cardalbum.example/imagens/magia-dos-cristais/card" + (_activeCard.cardIndex + 1).ToString() + ".png";
		var appName = "Crystal Fantasy - Norritra Play";
		var appCaption = "Cards colecionáveis com os personagens Disney";
		var appDescription = "Mais uma para a coleção! Acabei de encontrar este incrível card " + (_activeCard.isHolographic ? "holográfico " : string.Empty) + "do Crystal Fantasy! Colecione comigo, acesse www.cardalbum.example";
		var redirectURL = "http://www.cardalbum.example";
		
		// Each query value is URL-escaped before it is appended to the Facebook feed dialog
		// address, which opens outside the app.
		Application.OpenURL(
			"http://www.facebook.com/dialog/feed" +
			"?app_id=" + GlobalGameData.FACEBOOK_APP_ID +
			"&link=" + WWW.EscapeURL(domainLink) +
			"&picture=" + WWW.EscapeURL(cardImageLink) +
			"&name=" + WWW.EscapeURL(appName) +
			"&caption=" + WWW.EscapeURL(appCaption) +
			"&description=" + WWW.EscapeURL(appDescription) +
			"&redirect_uri=" + WWW.EscapeURL(redirectURL)
		);
		
		// Reports the share as alternating key and value strings, with a separate event name for
		// holographic cards.
		GlobalGameManager.usageData.ReportFacebookShare(_activeCard.isHolographic ? "Share_holographic_card" : "Share_card",
			new string[]{
				"name",
				_activeCard.cardName,
				"index",
				_activeCard.cardIndex.ToString(),
				"collection",
				"COL 1 • 2015"
			}
		);
	}
	
	public void Open(Card card)
	{
		_activeCard = card;

		// Activated first, because a coroutine cannot start on an inactive object.
		gameObject.SetActive(true);
		
		if(_activeCard.isHolographic)
		{
			holographicEffect.gameObject.SetActive(true);
		}
		
		cardNameLabel.text = _activeCard.cardName.ToUpper();
		savedCardsAmount = _activeCard.savedCardsAmount;
		cardAmountLabel.text = savedCardsAmount.ToString();
		// Shows the 1-based position; for example, index 9 shows as "10/110".
		cardIndexLabel.text = (_activeCard.cardIndex + 1).ToString() + "/110";
		cardCollectionLabel.text = "COL 1 • 2015";
		
		// Uses the same above-54 threshold as Card.isHolographic, so holographic cards get the
		// diamond sprite.
		cardTypeUISprite.sprite2D = _activeCard.cardIndex > 54 ? cardDiamondTypeSprite : cardStarTypeSprite;
		
		StartCoroutine(TransitionIn( _activeCard.cardTexture ));
	}
	
	public void Close()
	{
		// Ignored while a transition runs, so a second Close cannot start an overlapping
		// TransitionOut.
		if(_isAnimating) return;
		
		StartCoroutine(TransitionOut());
	}
	
	private IEnumerator TransitionIn(Texture2D cardTexture)
	{
		_isAnimating = true;
		
		_transitionManager.TransitionIn();
		yield return new WaitForSeconds(0.5f);
		
		Screen.orientation = ScreenOrientation.Portrait;
		yield return new WaitForEndOfFrame();
		
		_panel.enabled = true;
		
		// With fitWidth on and the anchors refreshed, the UI lays out for portrait before the
		// texture is shown.
		uiRoot.fitWidth = true;
		NGUITools.Broadcast("ResetAndUpdateAnchors");
		yield return new WaitForEndOfFrame();
		
		cardUITexture.mainTexture = cardTexture;
		yield return new WaitForEndOfFrame();
		
		_transitionManager.TransitionOut();
		
		if(_activeCard.isHolographic)
		{
			holographicEffect.Play();
		}
		
		// Esc closes the viewer only once it is fully open; TransitionOut removes this handler
		// first.
		FInputManager.OnEscPressed += HandleOnEscPressed;
		
		_isAnimating = false;
	}
	
	private IEnumerator TransitionOut()
	{
		_isAnimating = true;
		
		FInputManager.OnEscPressed -= HandleOnEscPressed;
		
		_transitionManager.TransitionIn();
		yield return new WaitForSeconds(0.5f);
		
		cardUITexture.mainTexture = null;
		
		if(_activeCard.isHolographic)
		{
			holographicEffect.gameObject.SetActive(false);
		}
		
		yield return new WaitForEndOfFrame();
		
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		yield return new WaitForEndOfFrame();
		
		uiRoot.fitWidth = false;
		_panel.enabled = false;
		yield return new WaitForEndOfFrame();
		
		NGUITools.Broadcast("ResetAndUpdateAnchors");
		yield return new WaitForEndOfFrame();
		
		// Centers the album on the viewed card again after returning to landscape.
		if(_activeCard != null)
			_activeCard.centerOnChild.CenterOn( _activeCard.transform );
		
		// Subscribed for this close only; the handler removes itself after deactivating the
		// object.
		_transitionManager.OnTransitionOutComplete += HandleOnTransitionOutComplete;
		_transitionManager.TransitionOut();
	}
	
	/// <summary>
	/// _isAnimating stays true until this runs, so Close does nothing during the whole way out.
	/// </summary>
	private void HandleOnTransitionOutComplete ()
	{
		_isAnimating = false;
		_activeCard = null;
		
		NGUITools.Broadcast("ResetAndUpdateAnchors");
		gameObject.SetActive(false);
		
		_transitionManager.OnTransitionOutComplete -= HandleOnTransitionOutComplete;
		_transitionManager.transitionSprite.enabled = false;
	}
	
	private void OnCloseButtonClick()
	{
		Close();
	}

	private void OnDestroy()
	{
		cardUITexture.mainTexture = null;
		_activeCard = null;
		// Removes the Esc, transition and button handlers so none of them reach a destroyed
		// viewer.
		_transitionManager.OnTransitionOutComplete -= HandleOnTransitionOutComplete;
		FInputManager.OnEscPressed -= HandleOnEscPressed;
		EventDelegate.Remove(screenButton.onClick, OnCloseButtonClick);
		EventDelegate.Remove(closeButton.onClick, OnCloseButtonClick);
		EventDelegate.Remove(shareCardButton.onClick, OnShareButtonClick);
		EventDelegate.Remove(addButton.onClick, OnAddButtonClick);
		EventDelegate.Remove(removeButton.onClick, OnRemoveButtonClick);
	}
}
