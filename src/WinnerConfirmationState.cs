/*
 * Confirmation dialog that PlayerBlock opens on a third crystal. It plays a sound, shows the
 * badges for the current mode with the pending victory highlighted, and connects the confirm and
 * cancel buttons to the caller's actions. OnStart binds both buttons to Close, Show adds the
 * caller's actions when they are given, and OnBeforeDestroy removes the stored delegates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;

public class WinnerConfirmationState : BaseState {

	public Sprite disabledBadgeSprite;
	public Sprite[] matchBadgeSprites;
	private UI2DSprite[] _matchBadgeUISprites;
	public Transform singleMatchBadgesContainer;
	public Transform threeMatchesBadgesContainer;
	public Transform fiveMatchesBadgesContainer;

	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UIButton confirmButton;
	public UIButton cancelButton;

	public Action cancelAction;
	public Action confirmAction;

	private bool confirmOnly;
	private EventDelegate.Callback onConfirm;
	private EventDelegate.Callback onBack;

	public WinnerConfirmationState() {

	}

	/// <summary>
	/// Setting it disables only the cancel UIButton component, not its GameObject.
	/// </summary>
	public bool ConfirmOnly {
		get {
			return confirmOnly;
		}
		set {
			confirmOnly = value;
			cancelButton.enabled = !value;
		}
	}

	public EventDelegate.Callback OnConfirm {
		get {
			return onConfirm;
		}
		// Each assignment adds the new delegate to onClick while the earlier ones stay registered,
		// so after Show a click can run both Close and the caller's action.
		set {
			onConfirm = value;
			EventDelegate.Add(confirmButton.onClick, onConfirm);
		}
	}

	public EventDelegate.Callback OnBack {
		get {
			return onBack;
		}
		set {
			onBack = value;
			EventDelegate.Add(cancelButton.onClick, onBack);
		}
	}

	public string Title {
		get {
			return titleLabel.text;
		}
		set {
			if (titleLabel != null) {
				titleLabel.text = value;
			}
		}
	}
		
	public string Description {
		get {
			return descriptionLabel.text;
		}
		set {
			descriptionLabel.text = value;
		}
	}

	public override void OnStart () {
		OnConfirm = Close;
		OnBack = Close;
		base.OnStart ();
	}

	private void SetupInterfaceForGameMode() {
		if (GlobalGameManager.Instance.GameMode == (int)Names.GAME_MODES.SINGLE_MATCH) {
			singleMatchBadgesContainer.gameObject.SetActive (true);			
			_matchBadgeUISprites = singleMatchBadgesContainer.GetComponentsInChildren<UI2DSprite> ();
		}
		if (GlobalGameManager.Instance.GameMode == (int)Names.GAME_MODES.THREE_MATCHES) {
			threeMatchesBadgesContainer.gameObject.SetActive (true);
			_matchBadgeUISprites = threeMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite> ();
		}
		if (GlobalGameManager.Instance.GameMode == (int)Names.GAME_MODES.FIVE_MATCHES) {
			fiveMatchesBadgesContainer.gameObject.SetActive (true);
			_matchBadgeUISprites = fiveMatchesBadgesContainer.GetComponentsInChildren<UI2DSprite> ();
		}
	}

	/// <summary>
	/// victories counts the pending win, e.g. 2 in THREE_MATCHES lights badges 0 and 1, highlights
	/// badge 1 and leaves badge 2 disabled.
	/// </summary>
	public void Show(int victories, string title, string description, Action confirm = null, Action back = null) {
		GlobalGameManager.Instance.soundFx.PlayOneShotAudio ("MatchWonConfirmation", Vector3.zero, 1f, false, 1f);

		// Activates the mode's container and refills the badge array on every call, before the
		// loop below reads it.
		SetupInterfaceForGameMode ();
		confirmAction = confirm;
		cancelAction = back;

		for (int i = 0; i < _matchBadgeUISprites.Length; i++) {
			int newBadgeIndex = -1;
			if (i + 1 == victories) {
				newBadgeIndex = i;
			}
			_matchBadgeUISprites [i].sprite2D = i < victories ? matchBadgeSprites [i] : disabledBadgeSprite;

			_matchBadgeUISprites [i].transform.DOKill ();
			_matchBadgeUISprites [i].transform.localScale = Vector3.zero;
			// Badges pop in one third of a second apart, with an elastic ease.
			_matchBadgeUISprites [i].transform.DOScale (Vector3.one, 1f).SetDelay (i / 3f).SetEase (Ease.OutElastic).OnComplete (() => { 
				ShowBadgeAsNew (newBadgeIndex);
			});
		}

		// Unescape turns an escaped "\n" in the text into a real line break, before upper-casing.
		title = Regex.Unescape (title);
		description = Regex.Unescape (description);

		Title = title.ToUpper ();
		Description = description.ToUpper ();

		// Wraps the Action in an EventDelegate.Callback, the delegate type that onClick takes.
		if (confirm != null) {
			OnConfirm = delegate {
				confirm();
			};
		}
		else {
			// With no confirm action, the cancel button is hidden and the confirm sprite is
			// anchored across the full width, 30 units in from each side.
			cancelButton.gameObject.SetActive(false);
			UI2DSprite button = confirmButton.gameObject.GetComponent<UI2DSprite>();
			button.leftAnchor.Set(0, 30);
			button.rightAnchor.Set(1, -30);
		}
			
		if (back != null) {
			OnBack = delegate {
				back();
			};
		}
	}

	private void ShowBadgeAsNew(int badgeIndex) {
		if (badgeIndex == -1) {
			return;
		}

		ParticleSystem particles = _matchBadgeUISprites [badgeIndex].gameObject.GetComponent<ParticleSystem> ();
		if (particles != null) {
			particles.Play ();
		}

		// Loops without end (-1 loops); the DOKill in Show stops it on the next call.
		_matchBadgeUISprites [badgeIndex].transform.DOPunchScale (new Vector3 (0.3f, 0.3f, 0.3f), 1f, 10, 0f).SetLoops (-1, LoopType.Restart);
	}

	/// <summary>
	/// Removes only the delegates stored in onConfirm and onBack, then clears them before the base
	/// teardown.
	/// </summary>
	public override void OnBeforeDestroy () {
		EventDelegate.Remove(confirmButton.onClick, onConfirm);
		EventDelegate.Remove(cancelButton.onClick, onBack);

		onConfirm = null;
		onBack = null;

		base.OnBeforeDestroy ();
	}

}
