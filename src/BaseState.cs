/*
 * Base for UI overlay states. On Start it kills running tweens, sets the overlay to transparent
 * and the box to a 0.95 vertical scale, then plays a 0.3 second grow-and-fade intro. Closing plays
 * no outro and goes straight to AnimateOutComplete, which asks InterfaceStateMachine to remove and
 * destroy this instance.
 */
using UnityEngine;
using DG.Tweening;

public class BaseState : MonoBehaviour
{
    public UI2DSprite overlay;
    public Transform box;

    private Vector3 _initialScale;

    void Start()
    {
        _initialScale = Vector3.one;
        _initialScale.y = 0.95f;

        if (overlay != null)
        {
            overlay.DOKill(false);
            overlay.alpha = 0;
        }

        if (box != null)
        {
            box.transform.DOKill(false);
            box.transform.localScale = _initialScale;
        }

        OnStart();
    }

    public virtual void OnStart()
    {
        AnimateIn();
    }

    public virtual void Close()
    {
        AnimateOut();
    }

    public virtual void AnimateIn()
    {

        if (box != null)
            box.DOScale(Vector3.one, 0.3f).SetUpdate(true);

        if (overlay != null)
            DOTween.To(() => overlay.alpha, (float x) => overlay.alpha = x, 1, 0.3f).SetUpdate(true).SetTarget(overlay).OnComplete(AnimateInComplete);
        else
            AnimateInComplete();
    }

    public virtual void AnimateInComplete()
    {

    }

    public virtual void AnimateOut()
    {
        if (box != null)
            box.transform.DOKill(false);

        if (overlay != null)
            overlay.DOKill(false);
        AnimateOutComplete();
    }

    public virtual void AnimateOutComplete()
    {
        // Strips the "(Clone)" suffix to get the registered name, e.g. "PauseState(Clone)" becomes
        // "PauseState".
        InterfaceStateMachine.Instance.RemoveState(name.Split(new string[] { StructureNames.CLONE }, System.StringSplitOptions.None)[0]);
    }

    public virtual void OnBeforeDestroy()
    {

    }

    void OnDestroy()
    {
        if (box != null)
            box.transform.DOKill(false);

        if (overlay != null)
            overlay.DOKill();
        OnBeforeDestroy();
    }
}
