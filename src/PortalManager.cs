/*
 * Chooses which of three portals to open next, keeps one index from opening more than three times
 * in a row, and tracks whether a portal is open or mid-animation. Toggle is the entry point: it
 * does nothing while animating, closes an active portal, and otherwise lets SortPortal pick an
 * index and pass it to OpenPortal. OnOpenComplete and OnCloseComplete clear the animating flag and
 * raise the public callbacks, and closing also destroys the spawned portal. Start must run first
 * because it builds the index pool and counters and records the shutter aperture and the container
 * scale.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public partial class PortalManager : MonoBehaviour
{
	public delegate void PortalOpenCompleteDelegate();

	public delegate void PortalCloseCompleteDelegate();

	public PortalOpenCompleteDelegate onPortalOpenComplete;

	public PortalOpenCompleteDelegate onPortalCloseComplete;

	public ParticleSystem portalShutterParticleSystem;

	public ParticleSystem airPortalParticleSystem;

	public ParticleSystem waterPortalParticleSystem;

	public ParticleSystem earthPortalParticleSystem;

	public Camera shutterCamera;

	public Shutter shutter;

	public SpriteRenderer portalMask;

	public SpriteRenderer transitionPortalMask;

	public Transform portalContainer;

	public Color32 airPortalColor;

	public Color32 waterPortalColor;

	public Color32 earthPortalColor;

	private bool _portalIsActive;

	private GameObject _portalGO;

	private float _minApperture;

	private bool _animating;

	private Vector3 _portalContainerScale;

	private Color _activePortalColor;

	private ParticleSystem _activePortalParticleSystem;

	public float animationTime = 3f;

	private float _startTime;

	private float _lastPortalOpenTime;

	private float _elapsedTime;

	private int _portalsOpened;

	/// <summary>
	/// Counts consecutive opens of each portal index 0 to 2; an index's count is reset to 0 when a
	/// different index is chosen after it.
	/// </summary>
	[SerializeField]
	private List<int> _lastOpenedPortalsAmount;

	[SerializeField]
	private int _lastPortalIndex;

	/// <summary>
	/// Pool that SortPortal draws from; an index leaves the pool after its streak limit is reached
	/// and returns once another index is chosen.
	/// </summary>
	[SerializeField]
	private List<int> _availablePortalsIndexes;

	public Color32 defaultPortalColor = new Color32(174, 175, 219, 255);

	private void Start()
	{
		_availablePortalsIndexes = new List<int>
		{
			0,
			1,
			2
		};
		_lastOpenedPortalsAmount = new List<int>
		{
			0,
			0,
			0
		};
		_startTime = Time.realtimeSinceStartup;
		_minApperture = shutter.apperture;
		_portalContainerScale = portalContainer.localScale;
	}

	private void Update()
	{
		_elapsedTime = Time.realtimeSinceStartup - _startTime;
	}

	public bool isActive
	{
		get
		{
			return _portalIsActive;
		}
	}

	public bool isAnimating
	{
		get
		{
			return _animating;
		}
	}

	/// <summary>
	/// Draws from the pool and updates the streak counters. Trace with last index 1 and a count of
	/// 3: drawing 1 again removes 1 from the pool and draws again from [0, 2]; drawing 2 resets
	/// count[1] to 0, puts 1 back in the pool and raises count[2] to 1.
	/// </summary>
	public void SortPortal()
	{
		// This plain 0 to 2 roll is what gets opened if the pool lookup below throws, and then no
		// counters change.
		int portalIndex = UnityEngine.Random.Range(0, 3);
		try
		{
			portalIndex = _availablePortalsIndexes[UnityEngine.Random.Range(0, _availablePortalsIndexes.Count)];
		}
		catch
		{
			_availablePortalsIndexes.Clear();
		}
		if (_availablePortalsIndexes.Count > 0)
		{
			if (portalIndex == _lastPortalIndex)
			{
				// Counts climb 1, 2, 3 over three consecutive opens, so the fourth draw of the
				// same index is refused.
				if (_lastOpenedPortalsAmount[_lastPortalIndex] >= 3)
				{
					_availablePortalsIndexes.Remove(_lastPortalIndex);
					SortPortal();
					return;
				}
				_lastOpenedPortalsAmount[_lastPortalIndex]++;
			}
			else
			{
				_lastOpenedPortalsAmount[_lastPortalIndex] = 0;
				if (!_availablePortalsIndexes.Contains(_lastPortalIndex))
				{
					_availablePortalsIndexes.Add(_lastPortalIndex);
				}
				_lastOpenedPortalsAmount[portalIndex]++;
			}
			_lastPortalIndex = portalIndex;
		}
		else
		{
			Debug.Log("FALLBACK");
			Flurry.LogEvent("Portal_sort_fallback");
		}
		OpenPortal(portalIndex);
	}

	public void Toggle()
	{
		if (_animating)
		{
			return;
		}
		if (_portalIsActive)
		{
			ClosePortal();
		}
		else
		{
			SortPortal();
		}
	}

	private void ResetPortal()
	{
		if (_portalGO != null)
		{
			UnityEngine.Object.Destroy(_portalGO);
		}
		// Runs after the Destroy so assets used only by the destroyed portal can be freed.
		Resources.UnloadUnusedAssets();
	}

	private void TapAnimation()
	{
		// Killing earlier tweens and restoring the saved scale keeps repeated taps from stacking
		// growth; scale (2,2,2) grows to (2.2,2.2,2.2) and yoyos back over two 0.5 s loops.
		DOTween.Kill(portalContainer);
		portalContainer.localScale = _portalContainerScale;
		Vector3 to = _portalContainerScale;
		to.Scale(new Vector3(1.1f, 1.1f, 1.1f));
		DOTween.To(() => portalContainer.localScale, delegate(Vector3 x)
		{
			portalContainer.localScale = x;
		}, to, 0.5f).SetEase(Ease.OutBack).SetLoops(2, LoopType.Yoyo).SetTarget(portalContainer);
	}

	private void OnOpenComplete()
	{
		_animating = false;
		if (onPortalOpenComplete != null)
		{
			onPortalOpenComplete();
		}
	}

	private void OnCloseComplete()
	{
		_animating = false;
		ResetPortal();
		if (onPortalCloseComplete != null)
		{
			onPortalCloseComplete();
		}
	}
}
