/*
 * Manages a named set of sounds. Init creates one child GameObject with an AudioItem and an
 * AudioSource for each entry in audioNames, stored at the same index. Each name-based call finds
 * the index through audioNames, and GetAudioItemByName then readies the item, which loads its clip
 * on first use. Public calls return early or return null until Init has run. Mute comes from
 * GlobalGameManager, using the music flag or the sound-effects flag according to type. One-shot
 * plays spawn separate tagged copies, count them per name index and destroy them through a
 * real-time coroutine.
 */
using UnityEngine;
using System.Collections;
public class AudioManager : MonoBehaviour
{
	/// <summary>
	/// When set, Init loads every clip at once. Otherwise each clip loads on its first lookup.
	/// </summary>
	public bool autoLoad;
	public string[] audioNames;
	public enum Type{Music, SoundFx};
	public Type type = Type.SoundFx;
	public bool IsSoundTrackMuted
	{
		get{ return GlobalGameManager.Instance.globalGameData.MusicMute; }
	}

	public bool IsSoundFxMuted
	{
		get{ return GlobalGameManager.Instance.MuteSoundFx; }
	}

    /// <summary>
    /// "NONE" is the value Awake reports as missing. The folder is put directly in front of each
    /// audio name.
    /// </summary>
    public string audioFolder = "NONE";
	private AudioItem[] _audioItems;
	
	public int maxOneShotAudiosPerTime = 6;
	/// <summary>
	/// One counter for each position in audioNames. PlayOneShotAudio indexes it by that position,
	/// so only positions 0 to 99 fit.
	/// </summary>
	private int[] _oneShotAudios = new int[100];
	private int _audioAmount;
	[SerializeField] private bool _initialized;
	[SerializeField] private bool _mute;

	void Awake()
	{
		if(audioFolder == "NONE")
		{
			Debug.LogError("" + this + ":: AudioFolder is empty");
		}
	}

	void OnDestroy()
	{
		ClearOneShotAudios();
	}

	public void Init()
	{
		// Calling Init a second time first destroys the earlier items, so nothing is duplicated.
		if(_initialized){
			Dispose();
		} 
	
		_audioAmount = audioNames.Length;
		_audioItems = new AudioItem[_audioAmount];

		for(int i = 0; i < _audioAmount; i++)
		{
			GameObject go = new GameObject(type +"-"+ audioNames[i]);
			AudioItem item = go.AddComponent<AudioItem>();
            item.Name = audioNames[i];
            item.index = i;
            item.folder = audioFolder;
			item.source = go.AddComponent<AudioSource>();
            if(autoLoad)
			{
				item.LoadAudioClip();
			}
			// The state shows whether the clip is already in memory.
			item.State = item.clip == null ? AudioItem.state.NotLoaded : AudioItem.state.Stopped;

			_audioItems[i] = item;
			go.transform.parent = transform;
		}

		_initialized = true;
		// New items start out muted or unmuted to match the global setting for this manager's
		// type.
		MuteAllSounds(type == Type.SoundFx ? IsSoundFxMuted : IsSoundTrackMuted);
	}

	private bool CheckInitialization()
	{
		return _initialized;
	}

	public bool IsPlaying(string audioName)
	{
		if(!CheckInitialization()){return false;}
		// Fading counts as playing, while Paused does not.
		return GetAudioItemByName(audioName).State == AudioItem.state.Playing || GetAudioItemByName(audioName).State == AudioItem.state.Fading;
	}

	public void StopAllSounds()
	{
		if(!CheckInitialization()){return;}
		for(int i = 0; i < _audioAmount; i++)
		{
			// Unity's bool conversion skips entries that are null or destroyed.
			if(_audioItems[i])
			{
                _audioItems[i].Stop();
			}
		}
	}

	public void MuteAllSounds(bool mute = true){
		if(!CheckInitialization()){return;}
		_mute = mute;
		for(int i = 0; i < _audioAmount; i++)
		{
			if(_audioItems[i])
			{
				_audioItems[i].Mute(mute);
			}
		}
	}

	public AudioItem FadeVolume(string audioName, float volume, float lerpFactor = 0.05f, bool autoStop = false){
		if(!CheckInitialization()){return null;}
		AudioItem item = GetAudioItemByName(audioName);
        if(item != null)
        {
            return item.FadeVolume(volume, lerpFactor, autoStop);
        }
        return null;
	}
    public void SetVolume(string audioName, float volume)
    {
        if (!CheckInitialization()) { return; }
        AudioItem item = GetAudioItemByName(audioName);
        // Cancels any running fade, so it cannot overwrite the volume set here.
        item.StopCoroutine("VolumeFader");
        item.Volume = volume;
    }
	public void PlayOneShotAudio(string audioName, Vector3 position = default(Vector3), float volume = 1, bool autoDispose = false, float pitch = 1f)
	{
		if(!CheckInitialization()){return;}
		int audioIndex = GetAudioIndexByName(audioName);
		// The check uses <=, so with the limit at 6 a count of 6 still passes and a seventh copy
		// can start.
		if(_oneShotAudios[audioIndex] <= maxOneShotAudiosPerTime)
		{
			AudioItem item = GetAudioItemByName(audioName);
            item.Mute(type == Type.SoundFx ? IsSoundFxMuted : IsSoundTrackMuted);
            // Whether a copy is spawned depends on the sound-effects mute flag, whatever this
            // manager's type.
            if (!IsSoundFxMuted)
            {
                _oneShotAudios[audioIndex] ++;
                GameObject os = new GameObject("CustomOneShotAudio");
                os.name = "Audio_" + audioName + "_" + _oneShotAudios[audioIndex];
                os.tag = StructureTags.CUSTOM_ONE_SHOT_AUDIO_TAG;
                os.transform.position = position;
                os.transform.parent = transform;
                AudioSource source = os.AddComponent<AudioSource>();
                // The copy shares the item's clip but uses its own volume and pitch, so the item
                // itself is left untouched.
                source.clip = item.clip;
                source.volume = volume;
                source.pitch = pitch;
                source.playOnAwake = false;
                source.Play();

                // Removes the copy once the clip has played at its pitch, in real time, and frees its
                // counter slot.
                StartCoroutine(DisposeOneShotAudio(os, audioIndex, source.clip.length / pitch));
            }

			if(autoDispose)
			{
                item.AutoDispose();
			}
		}
	}

	private IEnumerator DisposeOneShotAudio(GameObject audioGameObject, int audioIndex, float audioLength)
	{
		if(!CheckInitialization()){yield break;}
		float start = Time.realtimeSinceStartup;
		while (Time.realtimeSinceStartup < start + audioLength) 
		{
			yield return null;
		}
		GameObject.Destroy(audioGameObject);
		// Decreases the count and then floors it at zero, so the counter never goes negative.
		_oneShotAudios[audioIndex]--;
		_oneShotAudios[audioIndex] = _oneShotAudios[audioIndex] < 0 ? 0 : _oneShotAudios[audioIndex];
	}

	public void ClearOneShotAudios(){
		if(!CheckInitialization()){return;}
		// The tag search covers the whole scene, not just this manager's children, and the
		// counters are left as they are.
		GameObject[] oneShotAudios = GameObject.FindGameObjectsWithTag(StructureTags.CUSTOM_ONE_SHOT_AUDIO_TAG);
		FTools.DestroyItemsIn(oneShotAudios, false);
	}

	public void PlayAudiosInQueue(string firstAudioName, string secondAudioName, float volume = 1, bool secondAudioLoop = false){
		if(!CheckInitialization()){return;}
		AudioItem firstAudioItem = GetAudioItemByName(firstAudioName);
		AudioItem secondAudioItem = GetAudioItemByName(secondAudioName);
        // Both sounds share one volume and are both muted according to this manager's type.
        firstAudioItem.Volume = secondAudioItem.Volume = volume;
		secondAudioItem.Loop = secondAudioLoop;
        firstAudioItem.Mute(type == Type.SoundFx ? IsSoundFxMuted : IsSoundTrackMuted);
        secondAudioItem.Mute(type == Type.SoundFx ? IsSoundFxMuted : IsSoundTrackMuted);

        firstAudioItem.Play(0);
		// The second sound is delayed by the first clip's length, so a 2.5 s first clip makes the
		// second start at 2.5 s.
		secondAudioItem.Play(firstAudioItem.clip.length);
	}

	public AudioItem PlayAudio(string audioName, bool loop = false, float volume = 1f, float delay = 0, float pitch = 1f){
		if(!CheckInitialization()){return null;}
		AudioItem item = GetAudioItemByName(audioName);
        item.Volume = volume;
	    item.Loop = loop;
	    item.source.pitch = pitch;
		// A fade still running would override the new volume and could stop the new sound.
		item.StopCoroutine("VolumeFader");
		item.Play(delay);
        // Applied after Play, so the global mute setting replaces the item's own flag that Play
        // has just set.
        item.Mute(type == Type.SoundFx ? IsSoundFxMuted : IsSoundTrackMuted);
        return item;
    }

	public void StopAudio(string audioName){
		if(!CheckInitialization()){return;}
		GetAudioItemByName(audioName).Stop();
	}

	public void PauseAudio(string audioName){
		if(!CheckInitialization()){return;}
		GetAudioItemByName(audioName).Pause();
	}

	public void MuteAudio(string audioName, bool mute = true){
		if(!CheckInitialization()){return;}
		GetAudioItemByName(audioName).Mute(mute);
	}

	public int GetAudioIndexByName(string audioName)
	{
		if(!CheckInitialization()){return -1;}
		// Gives -1 for a name that is not found, which is logged, and also returns -1 before Init.
		int index = audioNames.IndexOf(audioName);
		if(index == -1)
		{
			Debug.LogError(audioName + " : Not found in the AudioNames Array");
		}

		return index;
	}

	public AudioItem GetAudioItemByName(string audioName)
	{
		if(!CheckInitialization()){return null;}
		int index = GetAudioIndexByName(audioName);
		if(index != -1)
		{
			// ReadyItem loads the clip if it is not loaded. A destroyed item gives null.
			return _audioItems[index] ? _audioItems[index].ReadyItem() : null;
		}
		return null;
	}

	public void DisposeAudio(string audioName)
	{
		if(!CheckInitialization()){return;}
		int index = GetAudioIndexByName(audioName);
		if(index != -1)
		{
			// Only releases the clip. The item and its GameObject remain for later use.
			_audioItems[index].Dispose();
		}
	}


	public void Dispose()
	{
		// The log runs even when the manager was never initialized.
		Debug.Log("DISPOSING AUDIO MANAGER "+gameObject.name);
		if(!CheckInitialization()){return;}
		for (int i = 0; i < _audioAmount; i++)
		{
			_audioItems[i].Dispose();
			GameObject.Destroy(_audioItems[i].gameObject);
			_audioItems[i] = null;
		}
		_initialized = false;
		// Unloads clips that nothing references after the items are gone. _initialized is false,
		// so Init can build the set again.
		Resources.UnloadUnusedAssets();
	}
}
