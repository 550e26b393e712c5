/*
 * Builds the scrolling card album from a list of XML card nodes and stores each card's owned count
 * in a comma-separated string in the global game data. Init sizes the count array and starts
 * LoadCards, which reads the saved counts and then creates one Card per frame, giving each its
 * data and a reference back to this component. Cards report count changes through SaveCardAmount
 * and texture unloads through GC. The center-on-child callback decides which card shows its
 * controls.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Text;

public class AlbumCards : MonoBehaviour
{
	public GameObject cardPrefab;
	public UIGrid albumGrid;
	public UIScrollView albumScrollView;
	public UICenterOnChild centerOnChild;
	public CardLightBox cardLightBox;
	
	/// <summary>
	/// The card whose controls are currently shown; OnCenterFinish hides it before showing the next
	/// one.
	/// </summary>
	private Card _centeredCard;
	
	private XmlNodeList _albumNodeList;
	/// <summary>
	/// One count string per card, in the same order as the XML node list; null or empty entries
	/// parse as 0 in LoadCards.
	/// </summary>
	private string[] _savedCards;
	
	/// <summary>
	/// Init overwrites this with the node count before any loop reads it.
	/// </summary>
	private int _cardsAmount = 110;
	/// <summary>
	/// Counts unloads reported through GC and is reset after every sixth.
	/// </summary>
	private int _gcCounter;
	
	/// <summary>
	/// Set by ShowCard and cleared in OnCenterFinish. While it is true, Card.Update skips texture
	/// loading, so cards passed while scrolling to a search result stay unloaded.
	/// </summary>
	[HideInInspector]
	public bool isSearching;
	/// <summary>
	/// How many cards LoadCards has created so far; cardsAmount exposes this, so number search only
	/// reaches cards already built.
	/// </summary>
	private int _readyCardsAmount;
	
	void Start()
	{
		centerOnChild.onFinished += OnCenterFinish;
	}
	
	public int cardsAmount
	{
		get
		{
			return _readyCardsAmount;
		}
	}

	public void Init(XmlNodeList albumNodeList)
	{
		// LoadSavedCards may later replace this array with the split saved string.
		_cardsAmount = albumNodeList.Count;
		_savedCards = new string[_cardsAmount];
		
		_albumNodeList = albumNodeList;
		
		StartCoroutine(LoadCards());
	}
	
	public void SaveCardAmount(int cardIndex, int savedCardsAmount)
	{
		_savedCards[cardIndex] = savedCardsAmount.ToString();
		// Rebuilds the whole string on every change. Example: counts 2, 0 and 5 give "2,0,5". A
		// null entry appends nothing and leaves an empty field between commas.
		StringBuilder stringBuilder = new StringBuilder(_cardsAmount);
		for(int i = 0; i < _cardsAmount; i++)
		{
			stringBuilder.Append( _savedCards[i] );
			if(i < _cardsAmount - 1)
			{
				stringBuilder.Append( "," );
			}
		}
		
		GlobalGameManager.gameData.AlbumCards = stringBuilder.ToString();
	}

	public void ShowCard(int cardIndex)
	{
		// The flag is set before CenterOn so cards the scroll passes do not load textures, and so
		// OnCenterFinish reports the move as a search.
		isSearching = true;
		centerOnChild.CenterOn( albumGrid.GetChild(cardIndex) );
	}
	
	public void GC()
	{
		// Unloads that happen while cards are still being created are not counted.
		if(_readyCardsAmount < _cardsAmount) return;
		_gcCounter++;
		
		// The counter runs from 1 to 6. The sixth call resets it and runs the global collection.
		if(_gcCounter > 5)
		{
			_gcCounter = 0;
			GlobalGameManager.GC();
		}
	}
	
	private void LoadSavedCards()
	{
		string albumCardsString = GlobalGameManager.Instance.globalGameData.AlbumCards;
		// When nothing is saved yet, a string of zeros is written, for example "0,0,0" for three
		// nodes. _savedCards keeps its null entries, which parse as 0.
		if(!string.IsNullOrEmpty(albumCardsString))
		{
			// The split array is resized to the node count, so cards the saved string does not
			// reach start at 0.
			_savedCards = albumCardsString.Split(new char[]{','});
			System.Array.Resize(ref _savedCards, _cardsAmount);
		} else {
			StringBuilder stringBuilder = new StringBuilder(_cardsAmount);
			for(int i = 0; i < _cardsAmount; i++)
			{
				stringBuilder.Append( "0" );
				if(i < _cardsAmount - 1)
				{
					stringBuilder.Append( "," );
				}
			}
					
			GlobalGameManager.Instance.globalGameData.AlbumCards = stringBuilder.ToString();
		}
	}
	
	private void DelayedDropSearchingFlag()
	{
		isSearching = false;
	}

	private void OnCenterFinish()
	{
		CancelInvoke("DelayedDropSearchingFlag");
		// Captured before clearing, so only centering started by ShowCard is reported as a search.
		bool wasSearching = isSearching;
		isSearching = false;
		
		// Centering again on the same card leaves its controls as they are.
		if(_centeredCard != null && _centeredCard.gameObject == centerOnChild.centeredObject) return;
		if(_centeredCard != null) _centeredCard.HideInterface();
		
		_centeredCard = centerOnChild.centeredObject.GetComponent<Card>();
		_centeredCard.ShowInterface();
		
		if(wasSearching)
		{
			GlobalGameManager.usageData.ReportVirtualAlbumSearch(new string[]{
				"name",
				_centeredCard.cardName,
				"index",
				_centeredCard.cardIndex.ToString(),
				"amount",
				_centeredCard.savedCardsAmount.ToString(),
				"collection",
				"COL 1 • 2015"
			});
		}
	}

	private IEnumerator LoadCards()
	{
		LoadSavedCards();
		
		yield return new WaitForSeconds(0.3f);
		
		_readyCardsAmount = 0;
		
		while(_readyCardsAmount < _cardsAmount)
		{
			// Card names are 1-based numbers: node 0 becomes "1", and the same number ends the
			// texture resource path.
			string cardName = (_readyCardsAmount+1).ToString();
			string cardTexturePath = StructureNames.TEXTURES_FOLDER + Names.CARDS_TEXTURES_RESOURCES_FOLDER + Names.MAGIA_DOS_CRISTAIS_RESOURCES_FOLDER + cardName;
			
			// One card per frame: the grid is marked for repositioning and the loop waits for the
			// end of the frame before configuring the new card.
			GameObject cardGO = NGUITools.AddChild(albumGrid.gameObject, cardPrefab);
			albumGrid.repositionNow = true;
			yield return new WaitForEndOfFrame();
			
			cardGO.transform.localScale = Vector3.one;
			cardGO.name = cardName;
			
			Card card = cardGO.GetComponent<Card>();
			
			// A flag is true only when the attribute text is exactly "1".
			card.isVillain = _albumNodeList[_readyCardsAmount].Attributes["isVillain"].Value == "1";
			card.isMagicItem = _albumNodeList[_readyCardsAmount].Attributes["isMagicItem"].Value == "1";
			card.cardName = _albumNodeList[_readyCardsAmount].SelectSingleNode("name").InnerText;
			card.cardIndex = _readyCardsAmount;
			card.cardTexturePath = cardTexturePath;
			card.scrollView = albumScrollView;
			card.centerOnChild = centerOnChild;
			card.cardLightBox = cardLightBox;
			card.cardsAlbum = this;
			// A missing, null or non-numeric saved entry leaves the count at 0.
			int.TryParse(_savedCards[_readyCardsAmount], out card.savedCardsAmount);
			
			// Card.Init reads the index, name and count, so all the fields above must be set
			// first.
			card.Init();
			
			if(_readyCardsAmount == 0)
			{
				// Centering the first card fires OnCenterFinish, which shows its controls.
				centerOnChild.CenterOn(cardGO.transform);
			}
			_readyCardsAmount++;
		}
	}

	private void OnDestroy()
	{
		CancelInvoke("DelayedDropSearchingFlag");
		// Unhooks the center callback and stops card creation along with the album.
		centerOnChild.onFinished -= OnCenterFinish;
		_centeredCard = null;
		StopAllCoroutines();
	}
}
