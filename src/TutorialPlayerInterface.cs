/*
 * Drives the tutorial player's control overlay. It routes the close, next, previous and
 * play/pause/restart buttons to the TutorialPlayer, swaps the status button's icon as the player
 * reports its state, and fades the overlay widget's alpha in and out. Show fades in at once, while
 * the Hide overloads fade out through a coroutine. Every show, hide or close first stops pending
 * coroutines, so an older delayed hide cannot fade out a freshly shown overlay. A tap on the
 * background area toggles the overlay unless playback has finished.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TutorialPlayerInterface : MonoBehaviour
{
    public TutorialPlayer player;

    public UIButton hoverButton;
    public UIButton closeButton;
    
    public UI2DSprite playerStatusIcon;
    public UIButton playerStatusButton;
    public Sprite playStatusIconSprite;
    public Sprite pauseStatusIconSprite;
    public Sprite restartStatusIconSprite;

    public UIButton nextButton;
    public UIButton previousButton;

    private UIWidget _widget;

    [SerializeField]
    private bool _isVisible;
    
    [SerializeField]
    private TutorialPlayer.PlayerStatus _playerStatus;

    void Start()
    {
        // Starting as Finished means background taps are ignored until the player first reports
        // Playing.
        _playerStatus = TutorialPlayer.PlayerStatus.Finished;
        _widget = GetComponent<UIWidget>();

        EventDelegate.Add(closeButton.onClick, OnCloseButtonClick);
        EventDelegate.Add(hoverButton.onClick, OnHoverButtonClick);
        EventDelegate.Add(nextButton.onClick, OnNextButtonClick);
        EventDelegate.Add(previousButton.onClick, OnPreviousButtonClick);
        EventDelegate.Add(playerStatusButton.onClick, OnPlayerStatusButtonClick);
    }

    void OnPlayerStatusButtonClick()
    {
        // The choice comes from the player's own flags, not from _playerStatus: finished restarts,
        // playing pauses, and anything else resumes.
        if (player.isFinished)
        {
            player.Restart();
        }
        else if (player.isPlaying)
        {
            player.Pause();
        }
        else
        {
            player.Resume();
        }
    }

    void OnHoverButtonClick()
    {
        if (_playerStatus == TutorialPlayer.PlayerStatus.Finished)
        {
            return;
        }

        if (!_isVisible)
        {
            Show();
            // A tap on the hidden overlay shows it for four seconds; a tap while it is visible
            // hides it right away.
            Hide(4f);
        }
        else
        {
            Hide();
        }
    }

    void OnCloseButtonClick()
    {
        player.Close();
    }

    void OnPreviousButtonClick()
    {
        player.Previous();
    }

    void OnNextButtonClick()
    {
        player.Next();
    }

    public void ChangeStatus(TutorialPlayer.PlayerStatus status)
    {
        _playerStatus = status;

        // altera o botao de status (play/pause) baseado no estado do player
        if (status == TutorialPlayer.PlayerStatus.Playing)
        {   
            playerStatusButton.normalSprite2D = pauseStatusIconSprite;
        }
        else if (status == TutorialPlayer.PlayerStatus.Paused)
        {   
            playerStatusButton.normalSprite2D = playStatusIconSprite;
        }
        else if (status == TutorialPlayer.PlayerStatus.Finished)
        {
            playerStatusButton.normalSprite2D = restartStatusIconSprite;
        }
    }

    public void Show()
    {
        _isVisible = true;

        // nao pode ser iniciada pelo GameObject pois o mesmo pode estar desativado no momenmto
        StopAllCoroutines();
        // Fades alpha to 1 over one second. The StopAllCoroutines before it cancels any pending
        // delayed hide.
        DOTween.To(() => _widget.alpha, x => _widget.alpha = x, 1f, 1);					
    }

    public void Hide(float delay)
    {
        // os dois passos abaixo sao necessarios devido ao estado da variavel _isVisible
        StopAllCoroutines();
        // _isVisible stays true during the delay and is cleared only when the coroutine runs, so a
        // tap in that window still counts as visible and hides the overlay immediately.
        StartCoroutine(HidePlayerInterfaceWithDelay(delay));
    }

    public void Hide()
    {
        _isVisible = false;

        StopAllCoroutines();

        // Unity cannot start a coroutine on an inactive object, so when the overlay is inactive
        // only the flag is cleared and the alpha is left as it is.
        if (gameObject.activeSelf)
        {
            // 0 eh basicamente aqui para nao gerar muito codigo
            StartCoroutine(HidePlayerInterfaceWithDelay(0f));
        }
    }
            
    public void Close()
    {
        _isVisible = false;

        // Cancels a pending delayed hide without starting a fade, leaving the alpha where it is.
        StopAllCoroutines();
    }

    IEnumerator HidePlayerInterfaceWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        _isVisible = false;

        // Fades to 0 over one second once the delay has elapsed; a zero delay still waits for the
        // coroutine's first resume.
        DOTween.To(() => _widget.alpha, x => _widget.alpha = x, 0f, 1);					
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        
        EventDelegate.Remove(closeButton.onClick, OnCloseButtonClick);
        EventDelegate.Remove(hoverButton.onClick, OnHoverButtonClick);
        EventDelegate.Remove(previousButton.onClick, OnPreviousButtonClick);
        EventDelegate.Remove(nextButton.onClick, OnNextButtonClick);
        EventDelegate.Remove(playerStatusButton.onClick, OnPlayerStatusButtonClick);
    }
}
