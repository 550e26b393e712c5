/*
 * Plays tutorial narration from a list of XML tutorial nodes and shows subtitles timed to the
 * audio. LoadTutorialData must be called before Play, Pause, Stop or ShowTitle, because every one
 * of them indexes that list. Each node supplies a fileIndex attribute naming the audio, a first
 * child holding the title, and a subtitles element whose children carry a time attribute and their
 * text. Play parses the subtitles into a list that Update consumes from the front as the audio
 * time advances. Update calls onComplete once the audio has stopped and its time has gone back to
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class TutorialAudioAndSubtitles : MonoBehaviour
{
	public delegate void OnComplete();

	public OnComplete onComplete;

	public UILabel tutorialTitleLabel;

	public UILabel tutorialSubtitlesLabel;

	private XmlNodeList _tutorialNodes;

	/// <summary>
	/// Holds the subtitles still waiting; the entry at index 0 is the one on screen.
	/// </summary>
	private List<TutorialSubtitleObject> _subtitles;

	public AudioManager tutorialAudioManager;

	private AudioItem _activeAudioItem;

	private string _subtitleRootNodeName = "subtitles";

	private string _subtitleNodeName = "subtitle";

	private bool _initialized;

	/// <summary>
	/// -1 means that nothing has been parsed, which forces the next Play to rebuild the list.
	/// </summary>
	private int _preparedSubtitlesTutorialIndex = -1;

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		// Called from both Start and PrepareSubtitles, so Play works even if it arrives before
		// Start, and the flag keeps the audio manager from being set up twice.
		if (!_initialized)
		{
			_initialized = true;
			_preparedSubtitlesTutorialIndex = -1;
			_subtitles = new List<TutorialSubtitleObject>();
			tutorialAudioManager.Init();
		}
	}

	public void LoadTutorialData(XmlNodeList tutorialNodeList)
	{
		_tutorialNodes = tutorialNodeList;
	}

	private void PrepareSubtitles(int tutorialIndex)
	{
		Init();
		// Subtitles are reparsed only when the tutorial changes or the list has run out, so playing
		// after a pause keeps the current position in the list; Update then catches up with the audio.
		if (tutorialIndex != _preparedSubtitlesTutorialIndex || _subtitles.Count == 0)
		{
			_preparedSubtitlesTutorialIndex = tutorialIndex;
			XmlNodeList childNodes = _tutorialNodes[tutorialIndex].SelectSingleNode(_subtitleRootNodeName).ChildNodes;
			int count = childNodes.Count;
			_subtitles.Clear();
			for (int i = 0; i < count; i++)
			{
				XmlNode xmlNode = childNodes[i];
				float time = float.Parse(xmlNode.Attributes["time"].Value);
				string innerText = xmlNode.InnerText;
				_subtitles.Add(new TutorialSubtitleObject(time, innerText));
			}
		}
	}

	public void Play(int tutorialIndex)
	{
		PrepareSubtitles(tutorialIndex);
		if (_activeAudioItem != null)
		{
			_activeAudioItem.Stop();
		}
		_activeAudioItem = tutorialAudioManager.PlayAudio(_tutorialNodes[tutorialIndex].Attributes["fileIndex"].Value, false, 1f, 0f, 1f);
		GlobalGameManager.Instance.LowerMusicVolume();
		ShowTitle(tutorialIndex);
		ShowSubtitle(0);
	}

	public void Pause(int tutorialIndex)
	{
		// Dropping the item stops Update from moving the subtitles on, but the list is kept, so
		// the next Play of the same index resumes from where it paused.
		_activeAudioItem = null;
		tutorialAudioManager.PauseAudio(_tutorialNodes[tutorialIndex].Attributes["fileIndex"].Value);
		GlobalGameManager.Instance.NormalizeMusicVolume();
	}

	public void Stop(int tutorialIndex)
	{
		_preparedSubtitlesTutorialIndex = -1;
		_activeAudioItem = null;
		_subtitles.Clear();
		tutorialAudioManager.StopAudio(_tutorialNodes[tutorialIndex].Attributes["fileIndex"].Value);
		GlobalGameManager.Instance.NormalizeMusicVolume();
	}

	public void Restart()
	{
		// The index is saved before the reset to -1, which makes Play parse the subtitles again
		// from the start.
		int preparedSubtitlesTutorialIndex = _preparedSubtitlesTutorialIndex;
		_preparedSubtitlesTutorialIndex = -1;
		Play(preparedSubtitlesTutorialIndex);
	}

	private void Update()
	{
		if (_activeAudioItem != null)
		{
			// The head entry is dropped once the audio reaches the next entry's start time. With
			// times 0, 2.5 and 5, the second line shows at 2.5 s and the last at 5 s.
			if (_subtitles.Count > 1 && _activeAudioItem.source.time >= _subtitles[1].time)
			{
				_subtitles.RemoveAt(0);
				if (_subtitles.Count > 0)
				{
					ShowSubtitle(0);
					if (_subtitles.Count == 1)
					{
						// Once the last line is showing the list is emptied, so its text stays on
						// screen while the branch below waits for the audio to end.
						_subtitles.Clear();
					}
				}
			}
			else if (_subtitles.Count <= 1 && !_activeAudioItem.source.isPlaying && _activeAudioItem.source.time == 0f)
			{
				onComplete();
				// An index of -1 clears the subtitle label rather than reading from the list.
				ShowSubtitle(-1);
				_activeAudioItem = null;
			}
		}
	}

	public void ShowTitle(int tutorialIndex)
	{
		tutorialTitleLabel.text = _tutorialNodes[tutorialIndex].FirstChild.InnerText.ToUpper();
	}

	public void ShowSubtitle(int subtitleIndex)
	{
		tutorialSubtitlesLabel.text = ((subtitleIndex == -1) ? string.Empty : _subtitles[subtitleIndex].text);
	}

	private void OnDestroy()
	{
		if (_subtitles != null)
		{
			_subtitles.Clear();
		}
		_activeAudioItem = null;
		tutorialAudioManager.Dispose();
		GlobalGameManager.Instance.NormalizeMusicVolume();
	}
}
