/*
 * Runs a collapsible menu of home, score and mute buttons. Start records each button's laid-out
 * position as its open position, shows the menu open and schedules Close after one second.
 * Clicking the menu object toggles between Open, which tweens the buttons back out to those
 * positions, and Close, which tweens them into the menu's origin and then deactivates them. Home
 * and score load their scenes, and mute flips the global mute and swaps the icon.
 */
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

public class QuickMenu : MonoBehaviour
{
    public UIButton homeButton;
    public UIButton scoreButton;
    public UIButton muteButton;
    public UI2DSprite muteIcon;
    public Sprite muteOnSprite;
    public Sprite muteOffSprite;

    private Vector3 homeButtonPos;
    private Vector3 scoreButtonPos;
    private Vector3 muteButtonPos;

    private bool _isOpened;

    void Start()
    {
        EventDelegate.Add(homeButton.onClick, OnHomeButtonClick);
        EventDelegate.Add(scoreButton.onClick, OnScoreButtonClick);
        EventDelegate.Add(muteButton.onClick, OnMuteButtonClick);

        homeButtonPos = homeButton.transform.localPosition;
        scoreButtonPos = scoreButton.transform.localPosition;
        muteButtonPos = muteButton.transform.localPosition;

        // The off sprite shows while music is muted, and the on sprite otherwise.
        muteIcon.sprite2D = GlobalGameManager.Instance.MuteMusic ? muteOffSprite : muteOnSprite;

        if (Application.loadedLevelName == Names.HOME_SCENE)
        {
            homeButton.SetState(UIButtonColor.State.Hover, true);
        }

        _isOpened = true;

        // The string must match the method name, because Open, Close and OnDestroy cancel this
        // pending call by the same name.
        Invoke("Close", 1);
    }

    private void OnHomeButtonClick()
    {
        GlobalGameManager.Instance.sceneManager.LoadScene(Names.HOME_SCENE);
    }

    private void OnScoreButtonClick()
    {
        GlobalGameManager.Instance.sceneManager.LoadScene(Names.VICTORY_SCENE);
    }

    private void OnMuteButtonClick()
    {
        GlobalGameManager.Instance.ToggleMute();

        muteIcon.sprite2D = GlobalGameManager.Instance.MuteMusic ? muteOffSprite : muteOnSprite;
    }

    void OnClick()
    {
        _isOpened = !_isOpened;

        if (_isOpened)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    public void Open()
    {
        // Stops the delayed close from Start so the menu does not collapse right after being
        // opened.
        CancelInvoke("Close");
        
        homeButton.gameObject.SetActive(true);
        scoreButton.gameObject.SetActive(true);
        muteButton.gameObject.SetActive(true);

        if (Application.loadedLevelName == Names.HOME_SCENE)
        {
            homeButton.SetState(UIButtonColor.State.Hover, true);
        }

        homeButton.transform.DOLocalMove(homeButtonPos, 0.5f).SetEase(Ease.OutBack);
        scoreButton.transform.DOLocalMove(scoreButtonPos, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
        muteButton.transform.DOLocalMove(muteButtonPos, 0.5f).SetEase(Ease.OutBack).SetDelay(0.2f);
    }

    public void Close()
    {
        CancelInvoke("Close");
        _isOpened = false;
        
        // The stagger is reversed from Open: mute starts at once, score after 0.1 s and home after
        // 0.2 s. The home tween therefore ends last, at 0.7 s, and its completion hides all three
        // buttons.
        homeButton.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(OnCloseComplete);
        scoreButton.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InBack).SetDelay(0.1f);
        muteButton.transform.DOLocalMove(Vector3.zero, 0.5f).SetEase(Ease.InBack);
    }

    private void OnCloseComplete()
    {
        homeButton.gameObject.SetActive(false);
        scoreButton.gameObject.SetActive(false);
        muteButton.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        CancelInvoke("Close");
        EventDelegate.Remove(homeButton.onClick, OnHomeButtonClick);
        EventDelegate.Remove(scoreButton.onClick, OnScoreButtonClick);
        EventDelegate.Remove(muteButton.onClick, OnMuteButtonClick);
    }
}
