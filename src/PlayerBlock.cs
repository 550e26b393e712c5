/*
 * Drives one player's side of the match screen: three crystal toggles, the victory badges and a
 * horizontal slide-in. Ticking a toggle plays particles and counts a capture, and unticking it
 * lowers the count. A third capture opens a winner confirmation; confirming adds a victory,
 * redraws the badges and then either ends the game or resets both sides and shows the score. The
 * adversary is the first other PlayerBlock that Start finds in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PlayerBlock : MonoBehaviour {
	/// <summary>
	/// Zero-based: it is shown as playerIndex + 1 in the name label, and index 0's victories are
	/// passed first to the score state.
	/// </summary>
	public int playerIndex;

	/// <summary>
	/// Added to both horizontal anchors in Start to push the block away from its layout position;
	/// TransitionIn tweens it back and TransitionOut pushes it out again by the same amount.
	/// </summary>
	public int horizontalOffsetForAnimation;
	public float animationTime;
	public float delayTime;

	public UILabel playerNameLabel;
	public Sprite disabledBadgeSprite;
	public Sprite[] matchBadgeSprites;
	public Transform singleMatchBadgesContainer;
	public Transform threeMatchesBadgesContainer;
	public Transform fiveMatchesBadgesContainer;
	/// <summary>
	/// Filled by SetupInterfaceForGameMode from the active mode's container, and left null if
	/// GameMode matches none of the three modes.
	/// </summary>
	private UI2DSprite[] _matchBadgeUISprites;

	private UIWidget _widget;
	private int _originalLeftAnchorAbsolute;
	private int _originalRightAnchorAbsolute;
	private UIRect.AnchorUpdate _originalAnchorUpdate;

	/// <summary>
	/// The toggle behind the latest capture, kept so that a cancelled victory confirmation can
	/// untick it.
	/// </summary>
	private UIToggle _lastCrystalToggle;
	public UIToggle yellowCrystalToggle;
	public UIToggle blueCrystalToggle;
	public UIToggle redCrystalToggle;

	public UI2DSprite yellowCrystal;
	public UI2DSprite blueCrystal;
	public UI2DSprite redCrystal;

	private ParticleSystem _yellowCrystalParticles;
	private ParticleSystem _blueCrystalParticles;
	private ParticleSystem _redCrystalParticles;

	private ParticleSystem _yellowCrystalBurstParticles;
	private ParticleSystem _blueCrystalBurstParticles;
	private ParticleSystem _redCrystalBurstParticles;

	[SerializeField]
	private int _playerCapturedCrystals = 0;

	[SerializeField]
	private int _playerVictories = 0;

	private PlayerBlock _adversaryPlayerBlock;

	public Ease easing = Ease.OutExpo;

	private float _startTime = 0;
	/// <summary>
	/// _elapsedTime is the number of seconds since _startTime, refreshed in Update;
	/// _lastCrystalCapturedTime holds its value at the most recent capture.
	/// </summary>
	private float _lastCrystalCapturedTime = 0;
	private float _elapsedTime = 0;

	// Use this for initialization
	void Start () {
		_startTime = Time.realtimeSinceStartup;

		PlayerBlock[] playerBlocks = FindObjectsOfType<PlayerBlock> ();
		foreach (PlayerBlock playerBlock in playerBlocks) {
			if (playerBlock != this) {
				_adversaryPlayerBlock = playerBlock;
				break;
			}
		}

		playerNameLabel.text = ("jogador " + (playerIndex + 1)).ToUpper();

		_yellowCrystalParticles = yellowCrystal.gameObject.GetComponent<ParticleSystem> ();
		_blueCrystalParticles = blueCrystal.gameObject.GetComponent<ParticleSystem> ();
		_redCrystalParticles = redCrystal.gameObject.GetComponent <ParticleSystem> ();

		_yellowCrystalBurstParticles = yellowCrystalToggle.activeSprite.gameObject.GetComponent<ParticleSystem> ();
		_blueCrystalBurstParticles = blueCrystalToggle.activeSprite.gameObject.GetComponent<ParticleSystem> ();
		_redCrystalBurstParticles = redCrystalToggle.activeSprite.gameObject.GetComponent <ParticleSystem> ();

		_widget = GetComponent<UIWidget>();
		_originalLeftAnchorAbsolute = _widget.leftAnchor.absolute;
		_originalRightAnchorAbsolute = _widget.rightAnchor.absolute;
		_originalAnchorUpdate = _widget.updateAnchors;

		// Moves the block off position and makes the anchors recompute every frame, so the tweened
		// absolute values show on screen.
		_widget.leftAnchor.absolute += horizontalOffsetForAnimation;
		_widget.rightAnchor.absolute += horizontalOffsetForAnimation;
		_widget.updateAnchors = UIRect.AnchorUpdate.OnUpdate;

		EventDelegate.Add(yellowCrystalToggle.onChange, OnYellowCrystalChange);
		EventDelegate.Add(blueCrystalToggle.onChange, OnBlueCrystalChange);
		EventDelegate.Add(redCrystalToggle.onChange, OnRedCrystalChange);

		// Must run before any victory is confirmed, because victory handling loops over the badge
		// array that this call fills.
		SetupInterfaceForGameMode ();

		TransitionIn();
	}

	void Update() {
		_elapsedTime = Time.realtimeSinceStartup - _startTime;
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

	public void TransitionIn() {
		// Tweens each anchor's absolute offset back to the value recorded in Start after
		// delayTime, e.g. an original of 20 with an offset of 400 goes from 420 to 20.
		DOTween.To (() => { return _widget.leftAnchor.absolute; }, x => _widget.leftAnchor.absolute = x, _originalLeftAnchorAbsolute, animationTime)
		.SetDelay (delayTime).SetEase (easing);

		DOTween.To (() => { return _widget.rightAnchor.absolute; }, x => _widget.rightAnchor.absolute = x, _originalRightAnchorAbsolute, animationTime)
		.SetDelay (delayTime).SetEase (easing);
	}

	public void TransitionOut() {
		DOTween.To (() => { return _widget.leftAnchor.absolute; }, x => _widget.leftAnchor.absolute = x, _originalLeftAnchorAbsolute + horizontalOffsetForAnimation, animationTime)
		.SetDelay (delayTime).SetEase (easing);

		DOTween.To (() => { return _widget.rightAnchor.absolute; }, x => _widget.rightAnchor.absolute = x, _originalRightAnchorAbsolute + horizontalOffsetForAnimation, animationTime)
		.SetDelay (delayTime).SetEase (easing);
	}

	public void ResetCrystals() {
		_startTime = Time.realtimeSinceStartup;

		// In NGUI, assigning a new value raises onChange, so every toggle that was on stops its
		// particles and runs RecoverCrystal, which brings the count back to zero.
		yellowCrystalToggle.value = false;
		blueCrystalToggle.value = false;
		redCrystalToggle.value = false;
	}

	void OnTransitionInComplete() {
		_widget.updateAnchors = _originalAnchorUpdate;
	}

	void OnYellowCrystalChange() {
		if (yellowCrystalToggle.value) {
			_yellowCrystalParticles.Play ();
			_yellowCrystalBurstParticles.Play ();

			// Recorded before CaptureCrystal so that a cancel on the confirmation it may open
			// unticks this toggle.
			_lastCrystalToggle = yellowCrystalToggle;
			CaptureCrystal ();
		}
		else {
			_yellowCrystalParticles.Stop ();
			
			RecoverCrystal ();
		}

	}

	void OnBlueCrystalChange() {
		if (blueCrystalToggle.value) {
			_blueCrystalParticles.Play ();
			_blueCrystalBurstParticles.Play ();

			_lastCrystalToggle = blueCrystalToggle;
			CaptureCrystal ();
		}
		else {
			_blueCrystalParticles.Stop ();

			RecoverCrystal ();
		}

	}

	void OnRedCrystalChange() {
		if (redCrystalToggle.value) {
			_redCrystalParticles.Play ();
			_redCrystalBurstParticles.Play ();

			_lastCrystalToggle = redCrystalToggle;
			CaptureCrystal ();
		}
		else {
			_redCrystalParticles.Stop ();

			RecoverCrystal ();
		}
	}


	private void CaptureCrystal() {
		// time is the gap since the previous capture, or, for the first crystal, the time since
		// _startTime.
		float time;
		if (_playerCapturedCrystals > 0) {//second crystal or third
			time = _elapsedTime - _lastCrystalCapturedTime;
			_lastCrystalCapturedTime = _elapsedTime;
		} else { //the first crystal
			// Example: a first capture at 4 s reports 4, and a second at 9 s reports 9 - 4 = 5.
			time = _lastCrystalCapturedTime = _elapsedTime;
		}

		_playerCapturedCrystals = _playerCapturedCrystals + 1;
		_playerCapturedCrystals = _playerCapturedCrystals > 3 ? 3 : _playerCapturedCrystals;

		// The pitch rises with the count: 1 for one crystal, 1.1 for two and 1.25 for three.
		float pitch = _playerCapturedCrystals == 1 ? 1f : (_playerCapturedCrystals == 2 ? 1.1f : 1.25f);

		GlobalGameManager.Instance.soundFx.PlayOneShotAudio ("CrystalCollect", Vector3.zero, 1, false, pitch);

		// The third capture is not reported here; it is reported in
		// OnPlayerVictoryConfirmationComplete only when the win is confirmed, so a cancelled one
		// is not recorded.
		if (_playerCapturedCrystals == 3) {
			// Passes victories + 1 so the dialog's badges preview the pending win before it is
			// confirmed.
			InterfaceStateMachine.Instance.ShowWinnerConfirmationState (_playerVictories + 1, "Vencedor", ("O " + playerNameLabel.text + "\nvenceu esta partida?").ToUpper(), OnPlayerVictoryConfirmationComplete, OnPlayerVictoryConfirmationCanceled);
		} else {
			GlobalGameManager.usageData.ReportCrystalCapture (playerIndex, time);
		}
	}

	private void RecoverCrystal() {
		_playerCapturedCrystals = _playerCapturedCrystals - 1;
		_playerCapturedCrystals = _playerCapturedCrystals < 0 ? 0 : _playerCapturedCrystals;
	}

	private void OnPlayerVictoryConfirmationComplete() {
		// Because CaptureCrystal already moved _lastCrystalCapturedTime to the third capture, this
		// reports the time from that capture to the confirmation.
		GlobalGameManager.usageData.ReportCrystalCapture (playerIndex, _elapsedTime - _lastCrystalCapturedTime);

		_playerVictories = _playerVictories + 1;

		//victory badges
		for (int i = 0; i < _matchBadgeUISprites.Length; i++) {
			// Each iteration's newBadgeIndex is captured by the closure, and only index victories
			// - 1, the newest win, keeps a real index and gets the highlight.
			int newBadgeIndex = -1;
			if (i + 1 == _playerVictories) {
				newBadgeIndex = i;
			}

			_matchBadgeUISprites [i].transform.DOKill ();

			// Example: with 2 victories, badges 0 and 1 take their win sprites and the rest take
			// the disabled sprite.
			_matchBadgeUISprites [i].sprite2D = i < _playerVictories ? matchBadgeSprites [i] : disabledBadgeSprite;
			_matchBadgeUISprites [i].transform.localScale = Vector3.zero;
			// Staggers the pop-in by 0.1 s per index, e.g. the third badge starts after 0.2 s.
			_matchBadgeUISprites [i].transform.DOScale (Vector3.one, 0.5f).SetDelay (i / 10f).SetEase (Ease.OutBack).OnComplete (() => { 
				ShowBadgeAsNew (newBadgeIndex);
			});
		}

		// The mode's number of wins ends the game: GAME_MODES 1, 2 and 3 take 1, 3 and 5 wins, e.g.
		// 3 wins in THREE_MATCHES.
		bool gameOver = _playerVictories == GlobalGameManager.Instance.GameMode * 2 - 1;
		float currentTime = Time.realtimeSinceStartup - _startTime;

		if (gameOver) {
			GlobalGameManager.PlayerGameVictory (playerIndex, currentTime);
		} else {
			GlobalGameManager.PlayerMatchVictory (playerIndex, currentTime);

			ResetCrystals ();
			_adversaryPlayerBlock.ResetCrystals ();

			// The score state takes player 0's victories first, so the arguments are swapped when
			// this block is player 1.
			if (playerIndex == 0) {
                InterfaceStateMachine.Instance.ShowScoreState(_playerVictories, _adversaryPlayerBlock._playerVictories);
            }
            else {
                InterfaceStateMachine.Instance.ShowScoreState(_adversaryPlayerBlock._playerVictories, _playerVictories);
            }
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
			
		_matchBadgeUISprites [badgeIndex].transform.DOPunchScale (new Vector3 (0.3f, 0.3f, 0.3f), 1f, 3, 0f).SetLoops (5, LoopType.Restart);
	}

	private void OnPlayerVictoryConfirmationCanceled() {
		// Unticking the last captured crystal fires its onChange, which runs RecoverCrystal and
		// drops the count from 3 to 2.
		_lastCrystalToggle.value = false;
	}

	void OnDestroy() {
		_adversaryPlayerBlock = null;

		EventDelegate.Remove(yellowCrystalToggle.onChange, OnYellowCrystalChange);
		EventDelegate.Remove(blueCrystalToggle.onChange, OnBlueCrystalChange);
		EventDelegate.Remove(redCrystalToggle.onChange, OnRedCrystalChange);
	}
}
