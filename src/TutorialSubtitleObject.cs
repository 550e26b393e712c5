/*
 * Pairs a subtitle's text with its time value, both set once through the constructor.
 */
using UnityEngine;

public class TutorialSubtitleObject
{
    public float time;
    public string text;

    public TutorialSubtitleObject(float time, string text)
    {
        this.time = time;
        this.text = text;
    }
}
