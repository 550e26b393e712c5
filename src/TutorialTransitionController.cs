/*
 * Plays a two-step full-screen fade on a shared sprite. Transition first tweens the sprite's color
 * from the in-start to the in-complete value with the in material. On completion, after a
 * half-second delay, it tweens from the out-start to the out-complete value with the out material.
 * isInTransition stays true from the start of the first step until the second step ends. When no
 * sprite is assigned, one is looked up by tag; if none exists, both steps complete at once.
 */
using UnityEngine;
using DG.Tweening;

public class TutorialTransitionController : MonoBehaviour
{
	public bool isInTransition = false;
	public UI2DSprite transitionSprite;
	public Material transitionInMaterial;
	public Material transitionOutMaterial;
	public float transitionTime = 0.5f;
	public Color32 transitionInStartColor = new Color32(255, 255, 255, 0);
	public Color32 transitionInCompleteColor = new Color32(255, 255, 255, 255);
	public Color32 transitionOutStartColor = new Color32(255, 255, 255, 255);
	public Color32 transitionOutCompleteColor = new Color32(255, 255, 255, 0);

	void Start()
	{
		CheckTransitionSprite();
	}

	public void Transition()
	{
		TransitionIn();
	}

	void TransitionIn()
	{
		isInTransition = true;

		if (CheckTransitionSprite())
		{
			// Killing tweens targeted at the sprite stops an earlier fade from overwriting the
			// color. The new tween sets the same target so a later call can kill it in turn.
			transitionSprite.DOKill();
			transitionSprite.color = transitionInStartColor;
			transitionSprite.material = transitionInMaterial;

			DOTween.To(()=> transitionSprite.color, x=> transitionSprite.color = x, transitionInCompleteColor,  transitionTime)
				.SetTarget(transitionSprite)
				.OnComplete(TransitionInCompleteEvent);
		}
		else
		{
			TransitionInCompleteEvent();	
		}
	}

	void TransitionOut()
	{
		isInTransition = true;

		if (CheckTransitionSprite())
		{
			transitionSprite.DOKill();
			transitionSprite.color = transitionOutStartColor;
			transitionSprite.material = transitionOutMaterial;

			DOTween.To(()=> transitionSprite.color, x=> transitionSprite.color = x, transitionOutCompleteColor,  transitionTime)
				.SetDelay(.5f)
				.SetTarget(transitionSprite)
				.OnComplete(TransitionOutCompleteEvent);
		}
		else
		{
			TransitionOutCompleteEvent();	
		}
	}

	bool CheckTransitionSprite()
	{
		if(transitionSprite == null)
		{
			// Found only when the tagged object is active, since FindGameObjectWithTag skips
			// inactive objects; the result is cached in transitionSprite.
			GameObject transitionGO = GameObject.FindGameObjectWithTag(StructureTags.TRANSITION_SPRITE);

			if (transitionGO != null)
			{
				transitionGO.SetActive(true);
				transitionSprite = transitionGO.GetComponent<UI2DSprite>();
			}
		}

		return transitionSprite != null;
	}

	private void TransitionInCompleteEvent()
	{
		TransitionOut();
	}

	private void TransitionOutCompleteEvent()
	{
		isInTransition = false;
	}
}
