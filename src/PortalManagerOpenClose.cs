using DG.Tweening;
using UnityEngine;

/// <summary>
/// Opening and closing of the portal that SortPortal picks.
/// </summary>
public partial class PortalManager
{
	public const string PORTALS_FOLDER = StructureNames.PREFABS_FOLDER + "Portals/";

	/// <summary>
	/// Opens portal 0 (air), 1 (water) or 2 (earth): loads its prefab into portalContainer, tints the
	/// masks with its colour, plays its particles and opens the shutter over animationTime.
	/// </summary>
	private void OpenPortal(int portalIndex)
	{
		_animating = true;
		_portalIsActive = true;

		string portalType;
		switch (portalIndex)
		{
			case 0:
				portalType = Names.AIR_PORTAL;
				_activePortalColor = airPortalColor;
				_activePortalParticleSystem = airPortalParticleSystem;
				break;
			case 1:
				portalType = Names.WATER_PORTAL;
				_activePortalColor = waterPortalColor;
				_activePortalParticleSystem = waterPortalParticleSystem;
				break;
			default:
				portalType = Names.EARTH_PORTAL;
				_activePortalColor = earthPortalColor;
				_activePortalParticleSystem = earthPortalParticleSystem;
				break;
		}

		ResetPortal();
		_portalGO = NGUITools.AddChild(portalContainer.gameObject, Resources.Load<GameObject>(PORTALS_FOLDER + portalType));

		TintMasks(_activePortalColor);
		portalShutterParticleSystem.Play();
		_activePortalParticleSystem.Play();
		AnimateShutter(shutter.maxApperture, OnOpenComplete);
		TapAnimation();

		// The time reported is the time since the previous portal opened, or since the scene began.
		_portalsOpened++;
		GlobalGameManager.usageData.ReportPortal(portalType, _elapsedTime - _lastPortalOpenTime);
		_lastPortalOpenTime = _elapsedTime;
	}

	/// <summary>
	/// Reverses OpenPortal; the portal object goes in OnCloseComplete.
	/// </summary>
	private void ClosePortal()
	{
		_animating = true;
		_portalIsActive = false;

		TintMasks(defaultPortalColor);
		portalShutterParticleSystem.Stop();
		_activePortalParticleSystem.Stop();
		AnimateShutter(_minApperture, OnCloseComplete);
		TapAnimation();
	}

	private void TintMasks(Color color)
	{
		DOTween.To(() => portalMask.color, x => portalMask.color = x, color, animationTime);
		DOTween.To(() => transitionPortalMask.color, x => transitionPortalMask.color = x, color, animationTime);
	}

	private void AnimateShutter(float apperture, TweenCallback onComplete)
	{
		DOTween.To(() => shutter.apperture, x => shutter.apperture = x, apperture, animationTime).OnComplete(onComplete);
	}
}
