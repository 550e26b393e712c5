/*
 * Spins a pointer to pick at random which player goes first, then highlights that player and
 * reports the choice. A tap or drag starts the spin once: StartRoulette draws a duration, a turn
 * count and the winner, then tweens the pointer and its particle container to the same angle while
 * the rainbow spin speeds up and slows back down. When the pointer tween ends,
 * OnRouletteAnimationComplete colours the winner, disables the collider so later input is ignored,
 * stores the first player (0 or 1) with GlobalGameManager and raises onRouletteComplete. The
 * rainbow particles emit at a low rate from Start and at a higher rate during the spin.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class Roulette : MonoBehaviour
{
	public delegate void RouletteComplete();

	public RouletteComplete onRouletteComplete;

	public UI2DSprite pointer;

	public ParticleSystem pointerParticles;

	public Transform pointerParticlesContainer;

	private ParticleSystem[] _pSystems;

	public RotateObject rainbow;

	public RotateObject rainbowParticlesContainer;

	public UI2DSprite quemComeca;

	public UI2DSprite toqueDescubra;

	public UI2DSprite player1;

	public UI2DSprite player2;

	public int minRouletteTurns = 10;

	public int maxRouletteTurns = 20;

	public float minAnimationTime = 6f;

	public float maxAnimationTime = 8f;

	/// <summary>
	/// Decided once per spin in StartRoulette and read again when the spin ends.
	/// </summary>
	private bool _player1Starts;

	private bool _rouletteSortingComplete;

	/// <summary>
	/// Set as the spin begins, so taps and drags during the spin do not start another one.
	/// </summary>
	private bool _sorting;

	private void Start()
	{
		_pSystems = rainbowParticlesContainer.GetComponentsInChildren<ParticleSystem>();
		Vector3 startAngles = new Vector3(0f, 0f, 270f);
		// Pointer and particle container both start at 270 degrees so they stay lined up through
		// the shared rotation tween.
		pointerParticlesContainer.transform.localEulerAngles = startAngles;
		pointer.transform.localEulerAngles = startAngles;
		PrewarmRainbowParticles();
	}

	private void OnClick()
	{
		if (!_rouletteSortingComplete && !_sorting)
		{
			StartRoulette();
		}
	}

	private void OnDrag()
	{
		if (!_rouletteSortingComplete && !_sorting)
		{
			StartRoulette();
		}
	}

	private void StartRoulette()
	{
		_sorting = true;
		GlobalGameManager.Instance.LowerMusicVolume();
		GlobalGameManager.Instance.soundFx.PlayOneShotAudio("RoulleteSpinningIn", Vector3.zero, 1f, false, 1f);
		float duration = UnityEngine.Random.Range(minAnimationTime, maxAnimationTime);
		// The integer Range excludes its maximum, so the +1 allows maxRouletteTurns itself: 10 to
		// 20 turns with the defaults.
		int turns = UnityEngine.Random.Range(minRouletteTurns, maxRouletteTurns + 1);
		// Compares two independent uniform rolls, giving each player an even chance.
		_player1Starts = UnityEngine.Random.value > UnityEngine.Random.value;
		// Player 1 lands on a whole number of turns and player 2 on an extra half turn: 12 turns
		// gives 4320 degrees or 4500, so the pointer stops at one of two opposite positions.
		float spinAngle = turns * 360f + (_player1Starts ? 0f : 180f);
		rainbow.speed = rainbowParticlesContainer.speed = 15f;
		// Falls to -1000 over half the duration and yoyos back to 15, so the rainbow spin eases
		// off as the spin time runs out.
		DOTween.To(() => rainbow.speed, delegate(float x)
		{
			rainbow.speed = x;
		}, -1000f, duration * 0.5f).SetEase(Ease.InOutExpo).SetLoops(2, LoopType.Yoyo);
		DOTween.To(() => rainbowParticlesContainer.speed, delegate(float x)
		{
			rainbowParticlesContainer.speed = x;
		}, -1000f, duration * 0.5f).SetEase(Ease.InOutExpo).SetLoops(2, LoopType.Yoyo);
		DOTween.To(() => quemComeca.alpha, delegate(float x)
		{
			quemComeca.alpha = x;
		}, 0f, 0.5f);
		DOTween.To(() => toqueDescubra.alpha, delegate(float x)
		{
			toqueDescubra.alpha = x;
		}, 0f, 0.5f);
		// Both rotations start after a quarter of the duration and finish at 1.25 times it; the
		// same delay, duration and ease keep the particles on the pointer.
		pointerParticlesContainer.DOLocalRotate(new Vector3(0f, 0f, -spinAngle), duration, RotateMode.FastBeyond360).SetDelay(duration * 0.25f).SetEase(Ease.InOutQuint);
		pointer.transform.DOLocalRotate(new Vector3(0f, 0f, -spinAngle), duration, RotateMode.FastBeyond360).SetDelay(duration * 0.25f).SetEase(Ease.InOutQuint).OnStart(OnRouletteAnimationStart)
			.OnComplete(OnRouletteAnimationComplete);
		StartRainbowParticles();
	}

	private void PrewarmRainbowParticles()
	{
		foreach (ParticleSystem particleSystem in _pSystems)
		{
			particleSystem.maxParticles = 10;
			particleSystem.emissionRate = 10f;
			particleSystem.Play();
		}
	}

	private void StartRainbowParticles()
	{
		foreach (ParticleSystem particleSystem in _pSystems)
		{
			particleSystem.maxParticles = 50;
			particleSystem.emissionRate = 50f;
			particleSystem.Play();
		}
	}

	private void StopRainbowParticles()
	{
		for (int i = 0; i < _pSystems.Length; i++)
		{
			_pSystems[i].Stop();
		}
	}

	private void OnRouletteAnimationStart()
	{
		GlobalGameManager.Instance.soundFx.PlayOneShotAudio("RoulleteSpinningOut", Vector3.zero, 1f, false, 1f);
		pointerParticles.Play();
	}

	private void OnRouletteAnimationComplete()
	{
		if (_player1Starts)
		{
			player1.color = new Color32(201, 172, 251, byte.MaxValue);
			// The other player is left white at alpha 180 of 255 so the winner stands out.
			player2.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 180);
			// A loop count of -1 repeats the punch until the tween is killed or the object is
			// destroyed.
			player1.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 1f, 3, 0f).SetLoops(-1, LoopType.Restart);
		}
		else
		{
			player2.color = new Color32(201, 172, 251, byte.MaxValue);
			player1.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 180);
			player2.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 1f, 3, 0f).SetLoops(-1, LoopType.Restart);
		}
		GlobalGameManager.Instance.NormalizeMusicVolume();
		// With the collider off, OnClick and OnDrag can no longer start a second spin.
		collider2D.enabled = false;
		pointerParticles.Stop();
		GlobalGameManager.SetFirstPlayer(_player1Starts ? 0 : 1);
        if (onRouletteComplete != null)
        {
            onRouletteComplete();
        }
    }

    private void OnDestroy()
    {
        GlobalGameManager.Instance.soundFx.ClearOneShotAudios();
    }
}
