/*
 * Shows one album card: its labels, add and remove controls for the owned count, and a texture
 * that is loaded only while the card is on screen. AlbumCards fills the public fields and calls
 * Init, which marks the card initialized so that Update starts polling visibility. When the card
 * becomes visible, the texture loads and the collider turns on. When it becomes invisible, the
 * texture unloads and the unload is reported to the album. Count changes are clamped to 0–99,
 * saved through the album and reported as usage events.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Card : MonoBehaviour
{
	public int cardIndex;
	public bool isMagicItem;
	public bool isVillain;
	public bool isHolographic;

	public string cardName;
	
	/// <summary>
	/// Count range: the add button is disabled at the maximum and the remove button at the minimum.
	/// </summary>
	private int _maxCardAmount = 99;
	private int _minCardAmount = 0;
	
	private int _cardWidth = 219;
	private int _cardHeight = 300;
	
	public UIWidget inactiveCardContainer;
	public UIWidget interfaceContainer;
	public UILabel numberLabel;
	public UI2DSprite inactiveCardUISprite;
	public UILabel nameLabel;
	public UIButton addButton;
	public UIButton removeButton;
	public UILabel cardsAmountLabel;
	

	private UITexture _uiTexture;
	private bool _initialized;
	private UIDragScrollView _uiDragScrollView;
	
	private UICenterOnChild _uiCenterOnChild;
	
	/// <summary>
	/// A non-null value means the texture is loaded; Update, OnClick and OnDoubleClick all test
	/// this.
	/// </summary>
	private Texture2D _cardTexture;
	
	private UIButton _uiButton;
	private Vector3 _centeredScale;
	
	[HideInInspector]
	public bool isVisible;
	
	[HideInInspector]
	public string cardTexturePath;
	
	[HideInInspector]
	public int savedCardsAmount;
	
	[HideInInspector]
	public CardLightBox cardLightBox;
	
	[HideInInspector]
	public AlbumCards cardsAlbum;
	
	public NGUISpriteYoyoAnimator cardHolographic;
	
	private TextAsset cardTextureText;
	
	/// <summary>
	/// True while DelayedLoadTexture is pending, so Update does not restart it every frame.
	/// </summary>
	private bool _willLoadTexture;
	
	/// <summary>
	/// Turned on only for the first three cards or once the card is visible, so clicks reach only
	/// those cards.
	/// </summary>
	private BoxCollider2D _collider;

	void Awake()
	{
		_collider = GetComponent<BoxCollider2D>();
		_centeredScale = new Vector3(1.1f, 1.1f, 1.0f);
		_uiButton = GetComponent<UIButton>();
		_uiTexture = GetComponent<UITexture>();
		_uiDragScrollView = GetComponent<UIDragScrollView>();
		EventDelegate.Add(addButton.onClick, OnAddButtonClick);
		EventDelegate.Add(removeButton.onClick, OnRemoveButtonClick);
		// Starts with the collider off and the controls hidden; Init or visibility turns them on.
		_collider.enabled = false;
		interfaceContainer.gameObject.SetActive(false);
		HideInterface();
	}
	
	private void OnAddButtonClick()
	{
		AddSavedCard();
	}
	
	private void OnRemoveButtonClick()
	{
		RemoveSavedCard();
	}

	public Texture2D cardTexture
	{
		get
		{
			return _cardTexture;
		}
	}

	public UIScrollView scrollView
	{
		set
		{
			_uiDragScrollView.scrollView = value;
		}
	}

	public UICenterOnChild centerOnChild
	{
		get
		{
			return _uiCenterOnChild;
		}
		set
		{
			_uiCenterOnChild = value;
		}
	}

	public void Init()
	{
		// Indices above 54 are holographic: index 54 (card 55) is not, index 55 (card 56) is. The
		// animation stays paused until ShowInterface.
		isHolographic = cardIndex > 54;
		if(isHolographic)
		{
			cardHolographic.gameObject.SetActive(true);
			cardHolographic.Pause();
		}
		
		// Button states follow the count: a count of 0 disables remove, and 99 disables add.
		removeButton.SetState(savedCardsAmount == _minCardAmount ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, false);
		addButton.SetState(savedCardsAmount == _maxCardAmount ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, false);
		cardsAmountLabel.text = savedCardsAmount.ToString();
		nameLabel.text = cardName.ToUpper();
		numberLabel.text = (cardIndex + 1).ToString();
		// The inactive overlay shows only while no copies are owned.
		inactiveCardUISprite.gameObject.SetActive(savedCardsAmount == 0);
		
		// The first three cards load their texture at once instead of waiting for Update.
		if(cardIndex < 3)
		{
			_collider.enabled = true;
			LoadTexture();
			OnTransitionInComplete();
		} else {
			OnTransitionInComplete();
		}
	}

	public void ShowInterface()
	{
		// Scales to 1.1 with an overshoot ease; HideInterface scales back to 1.
		transform.DOScale(_centeredScale, 0.5f).SetEase(Ease.OutBack);
		interfaceContainer.gameObject.SetActive(true);
		if(isHolographic)
		{
			cardHolographic.enabled = true;
			cardHolographic.framesPerSecond = 20;
			cardHolographic.Play();
		}
	}

	public void HideInterface()
	{
		transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
		interfaceContainer.gameObject.SetActive(false);
		if(isHolographic)
		{
			cardHolographic.Pause();
		}
	}
	
	public void AddSavedCard()
	{
		savedCardsAmount++;
		// Clamped, so adding at 99 leaves the count at 99 and the add button stays disabled.
		savedCardsAmount = savedCardsAmount > _maxCardAmount ? _maxCardAmount : savedCardsAmount;
		
		removeButton.SetState(savedCardsAmount == _minCardAmount ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, false);
		addButton.SetState(savedCardsAmount == _maxCardAmount ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, false);
		
		cardsAmountLabel.text = savedCardsAmount.ToString();
		inactiveCardUISprite.gameObject.SetActive(savedCardsAmount == 0);
		
		// Saves the new count in the album's string before reporting it.
		cardsAlbum.SaveCardAmount(cardIndex, savedCardsAmount);
		
		// Holographic cards report under a separate event name. The payload alternates key and
		// value strings.
		GlobalGameManager.usageData.ReportVirtualAlbum(!isHolographic ? "Album_card_added" : "Album_holographic_card_added",
			new string[]{
				"name",
				cardName,
				"index",
				cardIndex.ToString(),
				"amount",
				savedCardsAmount.ToString(),
				"collection",
				"COL 1 • 2015"
			}
		);
	}
	
	public void RemoveSavedCard()
	{
		savedCardsAmount--;
		// Removing at 0 leaves the count at 0.
		savedCardsAmount = savedCardsAmount < _minCardAmount ? _minCardAmount : savedCardsAmount;
		
		removeButton.SetState(savedCardsAmount == _minCardAmount ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, false);
		addButton.SetState(savedCardsAmount == _maxCardAmount ? UIButtonColor.State.Disabled : UIButtonColor.State.Normal, false);
		
		cardsAmountLabel.text = savedCardsAmount.ToString();
		inactiveCardUISprite.gameObject.SetActive(savedCardsAmount == 0);
		
		cardsAlbum.SaveCardAmount(cardIndex, savedCardsAmount);
		
		GlobalGameManager.usageData.ReportVirtualAlbum(!isHolographic ? "Album_card_removed" : "Album_holographic_card_removed",
			new string[]{
				"name",
				cardName,
				"index",
				cardIndex.ToString(),
				"amount",
				savedCardsAmount.ToString(),
				"collection",
				"COL 1 • 2015"
			}
		);
	}

	private void LoadTexture()
	{
		// The resource is a text asset holding encoded image bytes. LoadImage replaces the size
		// and contents of the 1x1 placeholder with the decoded image.
		cardTextureText = Resources.Load(cardTexturePath) as TextAsset;
		_cardTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		_cardTexture.LoadImage( cardTextureText.bytes );
		_uiTexture.mainTexture = _cardTexture;
	}
	
	private void UnloadTexture()
	{
		// Clearing this lets Update treat the card as unloaded and load it again when it
		// reappears.
		_cardTexture = null;
		_uiTexture.mainTexture = null;
		if(cardTextureText != null)
			Resources.UnloadAsset(cardTextureText);
		cardTextureText = null;
	}

	private void OnTransitionInComplete()
	{
		_initialized = true;
	}

	private void OnClick()
	{
		// Clicks are ignored until the texture has loaded.
		if(_cardTexture == null) return;
		
		// Stops a pending DelayedOnClick, so a second click restarts the wait.
		StopAllCoroutines();
		// Clicking the centered card opens the lightbox; any other card is centered after a short
		// delay.
		if(centerOnChild.centeredObject == gameObject)
		{
			cardLightBox.Open( this );
		} else {
			StartCoroutine(DelayedOnClick());
		}
	}

	/// <summary>
	/// During the 0.2 second wait, OnDoubleClick can stop this coroutine and open the lightbox
	/// instead of centering.
	/// </summary>
	private IEnumerator DelayedOnClick()
	{
		yield return new WaitForSeconds(0.2f);
		if(_uiCenterOnChild.centeredObject != null)
		{
			Card centeredCard = _uiCenterOnChild.centeredObject.GetComponent<Card>();
			centeredCard.HideInterface();
		}
		
		ShowInterface();
		_uiCenterOnChild.CenterOn( transform );
	}

	private void OnDoubleClick()
	{
		if(_cardTexture == null) return;
		
		StopAllCoroutines();
		cardLightBox.Open( this );
	}

	private void Update()
	{
		if(!_initialized) return;
		
		isVisible = _uiTexture.isVisible;

		// Loading is skipped while the album is scrolling to a search result.
		if(isVisible && _cardTexture == null && !cardsAlbum.isSearching)
		{
			OnCardBecomeVisible();
		}
		else if(!isVisible && _cardTexture != null)
		{
			OnCardBecomeInvisible();
		}
	}
	
	private void OnCardBecomeVisible()
	{
		_collider.enabled = true;
		// The centered card loads at once; other cards wait for the end of the frame.
		if (centerOnChild.centeredObject == gameObject)
		{
			StopAllCoroutines();
			LoadTexture();
		}
		else if(!_willLoadTexture)
		{
			StopAllCoroutines();
			StartCoroutine(DelayedLoadTexture());
		}
	}
	
	private void OnCardBecomeInvisible()
	{
		_willLoadTexture = false;
		_collider.enabled = false;
		StopAllCoroutines();
		UnloadTexture();
		// Lets the album count this unload toward its periodic collection.
		cardsAlbum.GC();
	}
	
	private IEnumerator DelayedLoadTexture()
	{
		_willLoadTexture = true;
		yield return new WaitForEndOfFrame();
		LoadTexture();
		_willLoadTexture = false;
	}

	private void OnDestroy()
	{
		StopAllCoroutines();
		cardLightBox = null;
		cardsAlbum = null;
		_uiDragScrollView = null;
		_uiCenterOnChild = null;
		_initialized = false;
		// Also releases the text asset and removes the texture from the widget.
		UnloadTexture();
		EventDelegate.Remove(addButton.onClick, OnAddButtonClick);
		EventDelegate.Remove(removeButton.onClick, OnRemoveButtonClick);
	}
}
