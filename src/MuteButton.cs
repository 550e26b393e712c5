/*
 * Keeps a toggle in step with the global mute setting: its starting value comes from MuteMusic,
 * and each change mutes or unmutes everything, both globally and in each listed AudioManager.
 */
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;

public class MuteButton : MonoBehaviour
{
    public AudioManager[] managers;

    private UIToggle _uiToggle;

    void Start()
    {
        _uiToggle = GetComponent<UIToggle>();
        _uiToggle.value = GlobalGameManager.Instance.MuteMusic;

        EventDelegate.Add(_uiToggle.onChange, OnChange);
    }

    public void OnChange()
    {
        GlobalGameManager.Instance.MuteAll(_uiToggle.value);

        if (managers.Length > 0)
        {
            foreach (AudioManager manager in managers)
            {
                manager.MuteAllSounds(_uiToggle.value);
            }
        }
    }

    private void OnDestroy()
    {
        EventDelegate.Remove(_uiToggle.onChange, OnChange);
    }
}
