// Stand-in for the Unity engine's built-in components that this project's scripts use: Camera,
// Animator, ParticleSystem, Collider2D, BoxCollider2D, SpriteRenderer and AudioSource. Nothing is
// drawn: the player's screen command prints their state. AudioSource keeps time on the simulated
// clock and prints one line when a sound starts, standing in for the speaker.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// An orthographic camera.
	/// </summary>
	public class Camera : Behaviour
	{
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float orthographicSize { get; set; } = 5;

		/// <summary>
		/// The first active camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}

		public float aspect
		{
			get { return Screen.width * rect.width / (Screen.height * rect.height); }
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = position - transform.position;
			float viewHeight = orthographicSize * 2;
			return new Vector3(
				(local.x / (viewHeight * aspect) + 0.5f) * rect.width * Screen.width + rect.x * Screen.width,
				(local.y / viewHeight + 0.5f) * rect.height * Screen.height + rect.y * Screen.height,
				local.z);
		}
	}

	/// <summary>
	/// Animation is not drawn here, so Play has no frame to move to; the scripts only start it and
	/// set enabled.
	/// </summary>
	public class Animator : Behaviour
	{
		public void Play(int stateNameHash, int layer, float normalizedTime)
		{
		}
	}

	public class ParticleSystem : Component
	{
		public int maxParticles { get; set; } = 1000;
		public float emissionRate { get; set; } = 10;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class AudioSource : Behaviour
	{
		private bool _playing;
		private bool _paused;
		private bool _heard;
		private float _delay;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }

		public AudioSource()
		{
			Engine.sources.Add(this);
		}

		public bool isPlaying
		{
			get { return _playing; }
		}

		public void Play()
		{
			PlayDelayed(0);
		}

		/// <summary>
		/// A paused source resumes where it was; otherwise it starts from the beginning.
		/// </summary>
		public void PlayDelayed(float delay)
		{
			if (!_paused)
			{
				time = 0;
			}
			_paused = false;
			_playing = true;
			_heard = false;
			_delay = delay;
		}

		public void Pause()
		{
			_paused = _playing;
			_playing = false;
		}

		public void Stop()
		{
			_playing = _paused = false;
			time = 0;
		}

		/// <summary>
		/// Moves the clip on by one frame; a clip that ends without loop stops and rewinds.
		/// </summary>
		internal void Tick(float seconds)
		{
			if (!_playing || clip == null)
			{
				return;
			}
			if (_delay > 0)
			{
				_delay -= seconds;
				if (_delay > 0)
				{
					return;
				}
				seconds = -_delay;
				_delay = 0;
			}
			if (!_heard)
			{
				_heard = true;
				Engine.Print(string.Format(CultureInfo.InvariantCulture, "sound {0} volume {1:0.00}{2}{3}", clip.name, volume,
					pitch != 1 ? string.Format(CultureInfo.InvariantCulture, " pitch {0:0.00}", pitch) : "", mute ? " muted" : ""));
			}
			time += seconds;
			if (time >= clip.length)
			{
				if (loop && clip.length > 0)
				{
					time %= clip.length;
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
