/*
 * Builds the horizontal list of tutorial cards from the parsed tutorial XML nodes and keeps the
 * left and right arrows in step with whichever card is centered. LoadTutorialData stores the node
 * list and its count. A coroutine then instantiates one card per node, a frame apart, wiring each
 * card to the shared scroll view, centering component and player before calling its Init. The
 * centering callback, hooked in Start, reads the centered card's index to decide which arrows to
 * show.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class TutorialItemsSlider : MonoBehaviour    
{
    public GameObject itemPrefab;
    public UIGrid itemsGrid;
    public UIScrollView tutorialScrollView;
    public UICenterOnChild centerOnChild;
    public TutorialPlayer tutorialPlayer;

    public GameObject leftArrow;
    public GameObject rightArrow;

    public Sprite[] itemsThumbs;

    private TutorialItem _centeredItem;
    private XmlNodeList _tutorialNodes;
    private int _itemsAmount;

    void Start()
    {
        centerOnChild.onCenter += OnCenterStart;
    }

    public void LoadTutorialData(XmlNodeList tutorialNodeList)
    {
        _tutorialNodes = tutorialNodeList;
        _itemsAmount = _tutorialNodes.Count;

        StartCoroutine(LoadItems());
    }

    void OnCenterStart(GameObject centeredItem)
    {
        // Centering the same card again is ignored, so the arrows are not recomputed.
        if (_centeredItem != null && _centeredItem.gameObject == centeredItem)
        {
            return;
        }
        
        // Index 0 hides the left arrow, the last index hides the right arrow, and anything else
        // shows both. With a single item, index 0 matches first, so only the right arrow shows.
        _centeredItem = centeredItem.GetComponent<TutorialItem>();

        // Mostra e oculta a seta da direita e esquerda caso a carta seja a ultima ou primeira
        if (_centeredItem.tutorialIndex == 0)
        {
            leftArrow.SetActive(false);
            rightArrow.SetActive(true);
        }
        else if (_centeredItem.tutorialIndex == _itemsAmount - 1)
        {
            leftArrow.SetActive(true);
            rightArrow.SetActive(false);
        }
        else
        {
            leftArrow.SetActive(true);
            rightArrow.SetActive(true);
        }
    }

    IEnumerator LoadItems()
    {
        // espera a renderizacao das widgets da UIScrollView
        yield return new WaitForEndOfFrame();
        
        for (int i = 0; i < _itemsAmount; i++)
        {
            // Object names count from 1 while tutorialIndex counts from 0, so the third node gives
            // name "3" and index 2.
            string itemName = (i+1).ToString();
            GameObject itemGO = Instantiate(itemPrefab) as GameObject;
            itemGO.transform.parent = itemsGrid.transform;
            // Starts at zero scale so TutorialItem.Init can pop it in to full size.
            itemGO.transform.localScale = Vector3.zero;
            itemGO.name = itemName;

            TutorialItem item = itemGO.GetComponent<TutorialItem>();
            item.tutorialIndex = i;
            // Each tutorial node needs a "title" child, whose text is shown in upper case.
            item.titleLabel.text = _tutorialNodes[i].SelectSingleNode("title").InnerText.ToUpper();
	        item.scrollView = tutorialScrollView;
	        item.centerOnChild = centerOnChild;
            item.tutorialPlayer = tutorialPlayer;

            // itemsThumbs is indexed in step with the nodes, so it needs at least as many sprites
            // as there are tutorial nodes.
            item.thumbSprite = itemsThumbs[i];
            
            //reposiciona grid
            itemsGrid.repositionNow = true;
            
            // espera a renderizacao das widgets da UIScrollView
            yield return new WaitForEndOfFrame();
            
            // Init runs after the frame wait, so the grid has already placed the card when Init
            // checks whether it is visible.
            item.Init();
        }
    }

    void OnDestroy()
    {
        centerOnChild.onCenter -= OnCenterStart;

        _centeredItem = null;
        StopAllCoroutines();
    }
}
