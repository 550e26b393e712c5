/*
 * Shows each player's match badges on the score screen. Show first picks and activates the badge
 * containers for the current game mode, caching their UI2DSprite children. Then, for each player,
 * badges below the victory count get their own sprite and the rest get the disabled sprite, and
 * every badge scales up from zero with a staggered elastic tween. A badge can be marked as new
 * with a looping pulse and its particle system. The back button, or a click on this object, closes
 * all interface states.
 */
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

public class ScoreState : BaseState
{
    public Sprite disabledBadgeSprite;
    public Sprite[] matchBadgeSprites;
    public Transform player1SingleMatchBadgesContainer;
    public Transform player1ThreeMatchesBadgesContainer;
    public Transform player1FiveMatchesBadgesContainer;
    public Transform player2SingleMatchBadgesContainer;
    public Transform player2ThreeMatchesBadgesContainer;
    public Transform player2FiveMatchesBadgesContainer;

    /// <summary>
    /// Filled by SetupInterfaceForGameMode, so Show must run while the game mode is one of the
    /// three match modes.
    /// </summary>
    private UI2DSprite[] _player1MatchBadgeUISprites;
    private UI2DSprite[] _player2MatchBadgeUISprites;

    public UIButton backButton;

    public override void OnStart()
    {
        EventDelegate.Add(backButton.onClick, OnBackButtonClick);

        base.OnStart();
    }

    private void OnBackButtonClick()
    {
        InterfaceStateMachine.Instance.CloseAllStates();
    }

    void OnClick()
    {
        OnBackButtonClick();
    }

    public void Show(int player1Victories, int player2Victories)
    {
        SetupInterfaceForGameMode();

        ShowBadgesForPlayer(0, player1Victories);
        ShowBadgesForPlayer(1, player2Victories);
    }

    private void SetupInterfaceForGameMode()
    {
        // GameMode is an int compared with the enum values cast to int; any other value, including
        // NOT_SETTED, assigns no arrays.
        switch (GlobalGameManager.Instance.GameMode)
        {
            case (int)Names.GAME_MODES.SINGLE_MATCH:
                player1SingleMatchBadgesContainer.gameObject.SetActive(true);
                player2SingleMatchBadgesContainer.gameObject.SetActive(true);

                _player1MatchBadgeUISprites = player1SingleMatchBadgesContainer.GetComponentsInChildren<UI2DSprite>();
                _player2MatchBadgeUISprites = player2SingleMatchBadgesContainer.GetComponentsInChildren<UI2DSprite>();

                break;
            case (int)Names.GAME_MODES.THREE_MATCHES:
                player1ThreeMatchesBadgesContainer.gameObject.SetActive(true);
                player2ThreeMatchesBadgesContainer.gameObject.SetActive(true);

                _player1MatchBadgeUISprites = player1ThreeMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite>();
                _player2MatchBadgeUISprites = player2ThreeMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite>();

                break;
            case (int)Names.GAME_MODES.FIVE_MATCHES:
                player1FiveMatchesBadgesContainer.gameObject.SetActive(true);
                player2FiveMatchesBadgesContainer.gameObject.SetActive(true);

                _player1MatchBadgeUISprites = player1FiveMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite>();
                _player2MatchBadgeUISprites = player2FiveMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite>();

                break;
        }
    }

    private void ShowBadgesForPlayer(int playerIndex, int playerVictories)
    {
        // Player one's badge count bounds the loop for both players, so the two containers of a
        // mode need the same number of badges.
        int arraysLength = _player1MatchBadgeUISprites.Length;
        int newBadgeIndex;

        for (int i = 0; i < arraysLength; i++)
        {
            newBadgeIndex = -1;

            // Only the badge whose position equals the victory count gets an index; with 0
            // victories, or more victories than badges, no index is set.
            if (i + 1 == playerVictories)
            {
                newBadgeIndex = i;
            }

            if (playerIndex == 0)
            {
                // Killing earlier tweens on this transform, including an endless pulse from a
                // previous Show, keeps them from fighting the new scale-up.
                DOTween.Kill(_player1MatchBadgeUISprites[i].transform);
                // For example, 2 victories in a three-badge layout give badges 0 and 1
                // matchBadgeSprites[0] and [1], and badge 2 the disabled sprite; matchBadgeSprites
                // must cover every earned index.
                _player1MatchBadgeUISprites[i].sprite2D = i < playerVictories ? matchBadgeSprites[i] : disabledBadgeSprite;
                _player1MatchBadgeUISprites[i].transform.localScale = Vector3.zero;
                // Delays grow by a third of a second per badge, so badges 0, 1 and 2 start at 0,
                // 0.33 and 0.67 seconds.
                _player1MatchBadgeUISprites[i].transform.DOScale(Vector3.one, 1).SetDelay(i / 3.0f).SetEase(Ease.OutElastic).OnComplete
                (
                    () =>
                    {
                        ShowBadgeAsNew(playerIndex, newBadgeIndex);
                    }
                );
            }
            else
            {
                DOTween.Kill(_player2MatchBadgeUISprites[i].transform);
                _player2MatchBadgeUISprites[i].sprite2D = i < playerVictories ? matchBadgeSprites[i] : disabledBadgeSprite;
                _player2MatchBadgeUISprites[i].transform.localScale = Vector3.zero;
                _player2MatchBadgeUISprites[i].transform.DOScale(Vector3.one, 1).SetDelay(i / 3.0f).SetEase(Ease.OutElastic).OnComplete
                (
                    () =>
                    {
                        ShowBadgeAsNew(playerIndex, newBadgeIndex);
                    }
                );
            }
        }
    }

    private void ShowBadgeAsNew(int playerIndex, int badgeIndex)
    {
        // A value of -1 means no badge is new, so nothing pulses or plays.
        if (badgeIndex == -1)
        {
            return;
        }

        ParticleSystem particle = null;
        if (playerIndex == 0)
        {
            particle = _player1MatchBadgeUISprites[badgeIndex].gameObject.GetComponent<ParticleSystem>();
            // A loop count of -1 repeats the punch without end, until a later Kill on this
            // transform stops it.
            _player1MatchBadgeUISprites[badgeIndex].transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 1, 10, 0).SetLoops(-1, LoopType.Restart);
        }
        else
        {
            particle = _player2MatchBadgeUISprites[badgeIndex].gameObject.GetComponent<ParticleSystem>();
            _player2MatchBadgeUISprites[badgeIndex].transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 1, 10, 0).SetLoops(-1, LoopType.Restart);
        }

        if (particle != null)
        {
            particle.Play();
        }
    }

    public override void OnBeforeDestroy()
    {
        EventDelegate.Remove(backButton.onClick, OnBackButtonClick);
        
        base.OnBeforeDestroy();
    }
}
