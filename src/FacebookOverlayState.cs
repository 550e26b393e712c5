/*
 * Intro without animation: the overlay shows fully at once and completion fires immediately.
 */
using UnityEngine;

public class FacebookOverlayState : BaseState
{
    public override void AnimateIn()
    {
        overlay.alpha = 1;
        AnimateInComplete();
    }  
}
