/*
 * Runs the album screen. It reads the album XML from Resources, passes its card elements to
 * AlbumCards, and handles the search box, the back button and Esc. Each edit of the search text
 * looks up a card by number or by name prefix. On a match it centers the album on that card;
 * otherwise it punches the scale of the match indicator. Esc leaves for the collection scene only
 * when the card viewer is not open.
 */
using UnityEngine;
using System.Xml;
using DG.Tweening;

public class VirtualAlbumScene : MonoBehaviour
{
	public AlbumCards albumCards;
	public UIButton backButton;
	
	public UIButton searchButton;
	public UIInput searchInputLabel;
	public UILabel searchInputPlaceholder;
	public UI2DSprite searchMatchFoundSprite;
	
	public Color seachMatchFoundColor;
	public Color seachMatchNotFoundColor;
	
	public GameObject searchContainer;
	
	public CardLightBox cardLightBox;
	
	private TextAsset _albumData;
	private XmlDocument _albumXml;
	private XmlNodeList _albumNodeList;
	
	private bool _isSearchActive;
	
	private string _defaultValue;
	
	private string _albumCardNodeName = "card";
	
	void Start ()
	{
		searchContainer.SetActive(false);
		EventDelegate.Add(backButton.onClick, OnBackButtonClick);
		EventDelegate.Add(searchButton.onClick, OnSearchButtonClick);
		EventDelegate.Add(searchInputLabel.onChange, HandleOnSearchInputChanged);
		EventDelegate.Add(searchInputLabel.onSubmit, OnSearchSubmit);
		FInputManager.OnEscPressed += HandleOnEscPressed;
		LoadAlbumData();
		// Must follow LoadAlbumData, which fills _albumNodeList.
		albumCards.Init( _albumNodeList );
	}
	
	private void LoadAlbumData()
	{
		_albumData = Resources.Load<TextAsset>(StructureNames.TEXTS_FOLDER + Names.VIRTUAL_ALBUM_FILE_NAME);
		_albumXml = new XmlDocument();
		_albumXml.LoadXml(_albumData.text);
		// Matches every element named "card" anywhere in the document, in document order, and that
		// order sets each card's index.
		_albumNodeList = _albumXml.GetElementsByTagName( _albumCardNodeName );
	}
	
	private void HandleOnSearchInputChanged()
	{
		// Only the shown text is uppercased here; the input value keeps its case until the search
		// box closes.
		searchInputLabel.label.text = searchInputLabel.value.ToUpper();
		
		string searchString = searchInputLabel.value;
		searchInputPlaceholder.enabled = string.IsNullOrEmpty(searchString);
		
		// Stops a running punch and resets the scale, so feedback does not stack across
		// keystrokes.
		DOTween.Kill(searchMatchFoundSprite.transform, false);
		
		searchMatchFoundSprite.transform.localScale = Vector3.one;
		int cardIndex = GetCardIndex(searchString);
		
		if(cardIndex != -1)
		{
			searchMatchFoundSprite.color = seachMatchFoundColor;
			albumCards.ShowCard(cardIndex);
			GlobalGameManager.GC();
		} else {
			searchMatchFoundSprite.color = seachMatchNotFoundColor;
			searchMatchFoundSprite.transform.DOPunchScale(new Vector3(1.3f, 1.3f, 1.3f), 0.5f, 5, 1f);
		}
	}
	
	private void OnSearchSubmit()
	{
		OnSearchButtonClick();
	}
	
	
	/// <summary>
	/// Returns a 0-based card index, or -1. Numbers are 1-based: "12" gives 11 if at least 12 cards
	/// exist, while "0" or a larger number gives -1. Other text matches the first card whose
	/// element text starts with it, ignoring case. An empty string matches the first card.
	/// </summary>
	private int GetCardIndex(string searchString)
	{
		
		searchString = searchString.ToUpper();
		
		int number = 0;
		bool isNumerical = int.TryParse(searchString, out number);
		
		if(isNumerical)
		{
			return number > 0 && number <= albumCards.cardsAmount ? number - 1 : -1;
		}
		
		
		int albumCardsAmount = _albumNodeList.Count;
		int searsStringLength = searchString.Length;
		
		for(int albumCardsCounter = 0; albumCardsCounter < albumCardsAmount; albumCardsCounter++)
		{
			XmlNode node = _albumNodeList[albumCardsCounter];
			// Element text shorter than the search text cannot match and is skipped.
			if(node.InnerText.Length >= searsStringLength)
			{
				// Uses the whole card element's inner text, so the prefix is tested against the
				// start of all the text under that element.
				string cardName = node.InnerText.Substring(0, searsStringLength).ToUpper();
				int comparison = cardName.CompareTo( searchString );
				if(comparison == 0)
				{
					return albumCardsCounter;
				}
			}
			
		}

		// nao encontrou nada
		return -1;
	}

	private void HandleOnEscPressed()
	{
		// While the viewer is open, its own Esc handler closes it instead.
		if(!cardLightBox.isActiveAndEnabled)
		{
			GlobalGameManager.Instance.sceneManager.LoadScene(Names.VIRTUAL_ALBUM_COLLECTION_SCENE);
		}
	}

	private void OnSearchButtonClick()
	{
		// The button toggles the search box; submitting the input calls this too and toggles it
		// closed.
		_isSearchActive = !_isSearchActive;
		
		if(!_isSearchActive)
		{
			// When the box closes, the value itself is uppercased to match what was shown.
			string value = searchInputLabel.value.ToUpper();
			searchInputLabel.label.text = value;
			searchInputLabel.value = value;
		}
		
		searchContainer.SetActive(_isSearchActive);
		searchInputLabel.isSelected = true;
		// The placeholder shows only when the box is open and empty.
		searchInputPlaceholder.enabled = _isSearchActive && searchInputLabel.value.Length == 0;
	}
	
	private void OnBackButtonClick()
	{
		GlobalGameManager.Instance.sceneManager.LoadScene(Names.VIRTUAL_ALBUM_COLLECTION_SCENE);
	}
	
	private void OnDestroy()
	{
		EventDelegate.Remove(backButton.onClick, OnBackButtonClick);
		EventDelegate.Remove(searchButton.onClick, OnSearchButtonClick);
		EventDelegate.Remove(searchInputLabel.onChange, HandleOnSearchInputChanged);
		EventDelegate.Remove(searchInputLabel.onSubmit, OnSearchSubmit);
		FInputManager.OnEscPressed -= HandleOnEscPressed;
	}
}
