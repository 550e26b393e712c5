/*
 * Each instance plays one audio clip through its own AudioSource. The clip is loaded from
 * Resources on demand, using the folder and name, and its state is recorded along with the state
 * before it. Play starts playback and, for a clip that does not loop, starts a real-time timer
 * coroutine that sets the state to Stopped when the clip ends. FadeVolume runs a lerp coroutine
 * that changes the volume a little each frame. Both coroutines are started by name, so Pause and
 * Stop can cancel them by that same name.
 */
using UnityEngine;
using System.Collections;

public class AudioItem : MonoBehaviour
{
	public enum state{NotLoaded, Stopped, Paused, Playing, Fading, Muted };

	public AudioClip clip;
	public AudioSource source;
	public string folder;
	public int index;

	private bool _loop;
	private string _name;
	/// <summary>
	/// Stays NotLoaded until LoadAudioClip first tries to load the clip.
	/// </summary>
	private state _state = state.NotLoaded;
	private state _lastState = state.NotLoaded;
    private bool _muted = false;

    public float Volume {
        get { return source.volume; }
        set {
            // Clamps to the range 0 to 1, so 1.5 becomes 1 and -0.2 becomes 0. A result of 0.001
            // or less snaps to 0 and resets State to Playing or Stopped, which ends any Fading
            // label.
            var v = value >= 1 ? 1 : value < 0 ? 0 : value;
            source.volume = v;
            if (v <= 0.001f)
            {
                source.volume = 0;
                State = source.isPlaying ? state.Playing : state.Stopped;
            }
        }
    }

	public string Name{
		get{ return _name;}
		set{ _name = value; }
	}

	public bool Loop{
		get{ return _loop; }
		set{ _loop = value;
			source.loop = _loop;
		}
	}

	public state State
	{
		get{ return _state; }
		// Every assignment moves the old value into _lastState, even when the new value is the
		// same, so LastState can equal State.
		set{ _lastState = _state; _state = value;}
	}

	public state LastState
	{
		get{ return _lastState; }
	}

    public bool isMuted
    {
        get { return _muted; }
    }

	public void Play(float delay = 0)
	{
		// Only a Playing item ignores the call, so Play while Paused, Stopped or Fading starts
		// playback again.
		if(State != state.Playing)
		{
			// Cancels any earlier stop timer, so a timer left over from a previous play cannot
			// mark this one Stopped too early.
			StopCoroutine("ChangeStateToStopped");

            State = state.Playing;
			LoadAudioClip();
			source.PlayDelayed(delay);
            // Applies the item's own mute flag to the source again after playback starts.
            source.mute = isMuted;
			if(!Loop)
			{
				// The timer covers delay plus the rest of the clip, so a clip delayed by 2 s lasting
				// 3 s becomes Stopped after 5 s, and a resumed one counts from where it was paused.
				StartCoroutine("ChangeStateToStopped", delay + clip.length - source.time);
			}
		}
	}

	IEnumerator ChangeStateToStopped(float length)
	{
		// Real time since startup ignores Time.timeScale, so the timer matches the audio and not
		// the game speed.
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + length) 
		{
			yield return null;
		}
    
        State = state.Stopped;
	}

	public void Pause()
	{
		// Pausing also cancels a running fade. A later Play works out the remaining time from
		// source.time.
		StopCoroutine("ChangeStateToStopped");
		StopCoroutine("VolumeFader");
		if(source != null)
		{
			source.Pause();
		}
		State = state.Paused;
	}

	public void Stop()
	{
		StopCoroutine("ChangeStateToStopped");
		StopCoroutine("VolumeFader");
		if(source != null)
		{
			source.Stop();
		}
		State = state.Stopped;
	}

	public void Mute(bool mute = true){
        _muted = mute;
        if (source != null){
			source.mute = mute;
            if(isMuted){

            }
		}
	}

	public AudioItem ReadyItem()
	{
		LoadAudioClip();
		return this;
	}

	public AudioClip LoadAudioClip()
	{
		// The clip loads only once. The path is folder and name joined directly, so any separator
		// has to be part of folder.
		if(clip == null)
		{
			clip = Resources.Load<AudioClip>(folder+_name);
			State = state.Stopped;
		}
		if(clip == null)
		{
			Debug.LogError("" + this + ":: Audio not found: " + folder+_name);
		}
		// Runs on every call, so a failed load still leaves the source holding a null clip.
		source.clip = clip;
		source.playOnAwake = false;
		return clip;
	}



	public AudioItem FadeVolume(float volume, float fadeLerpFactor = 0.05f, bool autoStop = false)
	{
		// Only one fade runs at a time: a new request replaces the running one.
		StopCoroutine("VolumeFader");
		// StartCoroutine by name passes a single argument, so all three settings travel in one
		// object array.
		object[] parms = new object[]{volume, fadeLerpFactor, autoStop};
		StartCoroutine("VolumeFader", parms);
		return this;
	}

	IEnumerator VolumeFader(object[] parms)
	{
		bool achieved = false;
		float fadeToVolume = (float)parms[0];
		float fadeLerpFactor = (float)parms[1];
		bool autoStop = (bool)parms[2];
		
		State = state.Fading;
		while (!achieved) 
		{
			// Each frame closes lerpFactor of the remaining gap, so a fade from 1 to 0 at 0.05
			// goes 0.95, then 0.9025, and so on, and ends once the rounded volume approximately
			// matches the target.
			float sourceVolume = Mathf.Lerp(Volume, fadeToVolume, fadeLerpFactor);
			Volume = sourceVolume;
			if(Mathf.Approximately(sourceVolume.Round(3), fadeToVolume))
			{
				achieved = true;
			}
			
			yield return null;
		}
		
		// After any fade the state is Playing, then autoStop can change it to Stopped.
		State = state.Playing;
		Volume = fadeToVolume; //The asymptote issue.
		if(autoStop)
		{	
			Stop();
		}
	}
	
	public void AutoDispose()
	{
		// Invoke counts scaled game time, unlike the real-time timers above, and waits one clip
		// length.
		Invoke("Dispose", clip.length);
	}
	
	public void Dispose()
	{
		// Only a loaded clip is stopped and released. The next LoadAudioClip loads it from
		// Resources again.
		if(clip != null)
		{
			Stop();
			clip = null;
		}
	}
}
