using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Covers the screen by fading transitionSprite in over transitionTime and uncovers it by fading it
/// out, in the manner of TutorialTransitionController.
/// </summary>
public class TransitionManager : MonoBehaviour
{
	public UI2DSprite transitionSprite;
	public float transitionTime = 0.5f;

	/// <summary>
	/// Raised when an uncovering fade ends.
	/// </summary>
	public event Action OnTransitionOutComplete;

	private int _runningFades;

	public void TransitionIn()
	{
		Fade(1f, null);
	}

	public void TransitionOut()
	{
		Fade(0f, TransitionOutCompleteEvent);
	}

	/// <summary>
	/// Yields until no fade runs.
	/// </summary>
	public IEnumerator WaitForTransitionComplete()
	{
		while (_runningFades > 0)
		{
			yield return null;
		}
	}

	private void Fade(float alpha, TweenCallback onComplete)
	{
		_runningFades++;
		transitionSprite.enabled = true;

		DOTween.To(() => transitionSprite.alpha, x => transitionSprite.alpha = x, alpha, transitionTime)
			.OnComplete(() =>
			{
				_runningFades--;
				if (onComplete != null)
				{
					onComplete();
				}
			});
	}

	private void TransitionOutCompleteEvent()
	{
		if (OnTransitionOutComplete != null)
		{
			OnTransitionOutComplete();
		}
	}
}
