/*
 * Loading overlay with a progress bar: it starts hidden at zero, TransitionIn shows it,
 * UpdateProgress moves the bar, and TransitionOut runs the callback before destroying the object.
 */
using UnityEngine;
using System;

public class Preloader : MonoBehaviour
{
    public UIProgressBar bar;
    private UIWidget _widget;

    void Start()
    {
        _widget = gameObject.GetComponent<UIWidget>();
        _widget.alpha = 0;

        NGUITools.BringForward(gameObject);

        if (!bar) bar = gameObject.GetComponent<UIProgressBar>();
        if (!bar) Debug.LogError("Barra não encontrada");

        bar.value = 0;
    }

    public void TransitionIn()
    {
        _widget.alpha = 1;
    }

    public void UpdateProgress(float progress)
    {
        bar.value = progress;
    }

    public void TransitionOut(Action callBack)
    {
        if (callBack != null)
            callBack();

        // The callback runs first, while the preloader still exists.
        Destroy(gameObject);
    }
}
