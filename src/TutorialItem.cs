/*
 * A card in the tutorial scroll list. The slider sets its index, scroll view, centering component,
 * player and thumbnail, then calls Init, which pops the card in from zero scale when it is on
 * screen or snaps it to full size otherwise. Only once that transition completes does the
 * button-scale effect turn on and Update start tracking visibility each frame. Clicking the play
 * button centers the card in the list and asks the shared TutorialPlayer to play this card's
 * index.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialItem : MonoBehaviour
{
    public int tutorialIndex;
    public UI2DSprite tutorialThumbUISprite;
    public UILabel titleLabel;
    public UIButton playButton;
    public bool isVisible;
    public string itemThumbTexturePath;
    public TutorialPlayer tutorialPlayer;

    private UI2DSprite _uiSprite;
    private UIDragScrollView _uiDragScrollView;
    private UICenterOnChild _uiCenterOnChild;
    private UIButton _uiButton;
    private Texture2D _cardTexture;
    private bool _initialized;
    private int _maxCardAmount = 99;
    private int _minCardAmount = 0;
    private Vector3 _centeredScale;
    private UIButtonScale _uiButtonScale;

    void Awake()
    {
        _centeredScale = new Vector3(1.1f, 1.1f, 1f);
        _uiButton = GetComponent<UIButton>();
        _uiButtonScale = GetComponent<UIButtonScale>();
        _uiSprite = GetComponent<UI2DSprite>();
        _uiDragScrollView = GetComponent<UIDragScrollView>();
        // Disabled here and re-enabled in OnTransitionInComplete, so the button-scale effect only
        // runs once the card has reached full size.
        _uiButtonScale.enabled = false;

        EventDelegate.Add(playButton.onClick, OnPlayButtonClick);
    }

    void OnPlayButtonClick()
    {
        OnClick();
    }

    public UIScrollView scrollView
    {
        set { _uiDragScrollView.scrollView = value; }
    }

    public UICenterOnChild centerOnChild
    {
        // This setter is the only place _uiCenterOnChild is assigned, and OnClick dereferences it,
        // so the slider must set it before the card can be clicked.
        set { _uiCenterOnChild = value; }
    }

    public Sprite thumbSprite
    {
        set { tutorialThumbUISprite.sprite2D = value; }
    }

    public void Init()
    {
        // caso esse item esteja visivel/ou proximo ele fara uma animacao de PopIn, caso contrario nao precisa de animacao
        if (_uiSprite.isVisible)
        {
            // Tweens the scale from the zero the slider set to one over half a second with an
            // overshoot; the completion callback then pins the scale at exactly one.
            _uiSprite.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack).OnComplete(OnTransitionInComplete);
        }
        else
        {
            OnTransitionInComplete();
        }
    }

    void OnTransitionInComplete()
    {
        // Forcing the scale matters on the off-screen path: no tween ran there, and the card would
        // otherwise stay at the zero scale it was created with.
        _uiSprite.transform.localScale = Vector3.one;
        _uiButtonScale.enabled = true;
        _initialized = true;
    }

    private void OnClick()
    {
        _uiCenterOnChild.CenterOn(transform);

        tutorialPlayer.Play(tutorialIndex);
    }

    void Update()
    {
        // Cards skip visibility tracking until Init's transition has completed.
        if (!_initialized)
        {
            return;
        }

        isVisible = _uiSprite.isVisible;

        if (isVisible && _cardTexture == null)
        {
            OnCardBecomeVisible();
        }
        else if (!isVisible && _cardTexture != null)
        {
            OnCardBecomeInvisible();
        }
    }

    void OnCardBecomeVisible()
    {
    }

    void OnCardBecomeInvisible()
    {
    }

    void OnDestroy()
    {
        _initialized = false;
        _uiCenterOnChild = null;
        EventDelegate.Remove(playButton.onClick, OnPlayButtonClick);
    }
}
