/*
 * Drives a confirmation dialog state: Show plays a sound, fills in the upper-cased title and
 * description, and attaches optional confirm and back actions to the two buttons. OnStart first
 * registers Close on both buttons, so each button closes the dialog as well as running any action
 * given to Show. With no confirm action, the cancel button is hidden and the confirm button is
 * stretched across the dialog. OnBeforeDestroy unregisters the current callbacks before the base
 * teardown runs.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;

public class ConfirmationState : BaseState
{
    public UILabel titleLabel;
    public UILabel descriptionLabel;

    public UIButton confirmButton;
    public UIButton cancelButton;

    private bool confirmOnly;
    private EventDelegate.Callback onConfirm;
    private EventDelegate.Callback onBack;

    /// <summary>
    /// True disables the cancel button; false turns it back on.
    /// </summary>
    public bool ConfirmOnly{
        get { return confirmOnly; }
        set{
            confirmOnly = value;
            cancelButton.enabled = !value;
        }
    }

    /// <summary>
    /// Setting adds the callback to the button's click list without clearing it, so earlier
    /// handlers such as Close stay registered alongside the new one.
    /// </summary>
    public EventDelegate.Callback OnConfirm{
        get { return onConfirm; }
        set{
            onConfirm = value;
            EventDelegate.Add(confirmButton.onClick, onConfirm);
        }
    }

    public EventDelegate.Callback OnBack{
        get { return onBack; }
        set{
            onBack = value;
            EventDelegate.Add(cancelButton.onClick, onBack);
        }
    }

    public string Title{
        get{
            return titleLabel.text;
        }
        set{
            if (titleLabel != null)
                titleLabel.text = value;
        }
    }

    public string Description{
        get{
            return descriptionLabel.text;
        }
        set{
            descriptionLabel.text = value;
        }
    }

    public override void OnStart()
    {
        OnConfirm = Close;
        OnBack = Close;
        base.OnStart();
    }

    public void Show(string title, string description, Action confirm = null, Action back = null){
        GlobalGameManager.Instance.soundFx.PlayOneShotAudio("Confirmation", Vector3.zero);
        
        // Text is unescaped before upper-casing, so escapes such as "\n" stay line breaks.
        title = Regex.Unescape(title);
        description = Regex.Unescape(description);

        Title = title.ToUpper();
        Description = description.ToUpper();

        if (confirm != null){
            OnConfirm = () => confirm();
        }else{
            cancelButton.gameObject.SetActive(false);

            UI2DSprite sprite = confirmButton.gameObject.GetComponent<UI2DSprite>();
            // Anchors the confirm button from the left edge plus 30 to the right edge minus 30,
            // filling the space left by the hidden cancel button.
            sprite.leftAnchor.Set(0f, 30f);
            sprite.rightAnchor.Set(1f, -30f);
        }

        if (back != null){
            OnBack = () => back();
        }
    }

    public override void OnBeforeDestroy()
    {
        EventDelegate.Remove(confirmButton.onClick, OnConfirm);
        EventDelegate.Remove(cancelButton.onClick, OnBack);
        base.OnBeforeDestroy();
    }
}
