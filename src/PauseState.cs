/*
 * Pause menu state that wires its quit button to a confirmation dialog while it exists: the
 * handler is added before the intro plays and removed just before destruction.
 */
using UnityEngine;

public class PauseState : BaseState
{
    public UIButton resumeButton;
    public UIButton restartButton;
    public UIButton homeButton;
    public UIButton newGameButton;
    public UIButton quitButton;

    #region Unity Events

    public override void OnStart()
    {
        if (quitButton)
            EventDelegate.Add(quitButton.onClick, ShowQuitConfirmation);

        base.OnStart();
    }

    public override void OnBeforeDestroy()
    {
        if (quitButton)
            EventDelegate.Remove(quitButton.onClick, ShowQuitConfirmation);

        base.OnBeforeDestroy();
    }

    #endregion

    #region Private Methods

    private void ShowQuitConfirmation()
    {
        // Opens a confirmation on top of the pause state; confirming calls Application.Quit.
        InterfaceStateMachine.Instance.ShowConfirmationState("Sair", "Tem certeza que deseja sair do jogo?", Application.Quit);
    }

    #endregion
}
