// Stand-in for the DOTween tween library (namespace DG.Tweening), written from what this project's
// scripts call. Tweens advance with the engine's frames through a hidden runner object, as DOTween's
// own does; a tween whose target is destroyed, or whose setter throws, is killed quietly.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease
	{
		Linear,
		OutQuad,
		InBack,
		OutBack,
		OutElastic,
		OutBounce,
		InOutQuint,
		InOutExpo,
		OutExpo
	}

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public enum RotateMode
	{
		Fast,
		FastBeyond360
	}

	public class Tween
	{
		internal object target;
		internal float duration;
		internal float delay;
		internal float elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool independent;
		internal bool started;
		internal bool killed;
		internal TweenCallback onStart;
		internal TweenCallback onComplete;
		internal Action startup;
		internal Action<float> apply;

		internal void Update(float seconds)
		{
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			if ((object)unityTarget != null && !unityTarget)
			{
				killed = true;
			}
			if (killed)
			{
				return;
			}
			elapsed += seconds;
			if (elapsed < delay)
			{
				return;
			}
			if (!started)
			{
				started = true;
				startup();
				if (onStart != null)
				{
					onStart();
				}
			}
			float time = elapsed - delay;
			int loop = duration > 0 ? (int)(time / duration) : loops;
			if (loops >= 0 && loop >= loops)
			{
				Complete();
				return;
			}
			float t = (time - loop * duration) / duration;
			apply(Easing.Evaluate(ease, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t));
		}

		/// <summary>
		/// Jumps to the end of the last loop and calls OnComplete.
		/// </summary>
		internal void Complete()
		{
			if (!started)
			{
				started = true;
				startup();
			}
			apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
			killed = true;
			if (onComplete != null)
			{
				onComplete();
			}
		}
	}

	/// <summary>
	/// DOTween's Tweener has members of its own, such as ChangeEndValue; this one adds nothing to
	/// Tween.
	/// </summary>
	public class Tweener : Tween
	{
	}

	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static DOTweenRunner _runner;

		internal static Tweener Add(object target, float duration, Action startup, Action<float> apply)
		{
			if (!_runner)
			{
				_tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<DOTweenRunner>();
			}
			Tweener tween = new Tweener { target = target, duration = duration, startup = startup, apply = apply };
			_tweens.Add(tween);
			return tween;
		}

		internal static Tweener To<T>(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, object target = null)
		{
			T start = default(T);
			return Add(target, duration, () => start = getter(), t => setter(lerp(start, endValue, t)));
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return To(getter, setter, endValue, duration, LerpUnclamped);
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return To(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(LerpUnclamped(a, b, t)));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return To(getter, setter, endValue, duration, Vector3.LerpUnclamped);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return To(getter, setter, endValue, duration, Color.LerpUnclamped);
		}

		/// <summary>
		/// Unclamped, for the overshooting easings.
		/// </summary>
		internal static float LerpUnclamped(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		/// <summary>
		/// Kills the target's tweens; with complete they first jump to their end and call
		/// OnComplete.
		/// </summary>
		public static int Kill(object target, bool complete = false)
		{
			Tween[] killed = _tweens.Where(t => !t.killed && ReferenceEquals(t.target, target)).ToArray();
			foreach (Tween tween in killed)
			{
				if (complete)
				{
					tween.Complete();
				}
				tween.killed = true;
			}
			return killed.Length;
		}

		internal static void Update()
		{
			foreach (Tween tween in _tweens.ToArray())
			{
				try
				{
					tween.Update(tween.independent ? Time.unscaledDeltaTime : Time.deltaTime);
				}
				catch (Exception)
				{
					tween.killed = true;
				}
			}
			_tweens.RemoveAll(t => t.killed);
		}
	}

	internal class DOTweenRunner : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update();
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tween, Ease ease) where T : Tween
		{
			tween.ease = ease;
			return tween;
		}

		/// <summary>
		/// -1 loops for ever.
		/// </summary>
		public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			tween.loops = loops;
			tween.loopType = loopType;
			return tween;
		}

		public static T SetDelay<T>(this T tween, float delay) where T : Tween
		{
			tween.delay = delay;
			return tween;
		}

		/// <summary>
		/// With true the tween runs on unscaled time.
		/// </summary>
		public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
		{
			tween.independent = isIndependentUpdate;
			return tween;
		}

		/// <summary>
		/// The object that Kill and DOKill find the tween by.
		/// </summary>
		public static T SetTarget<T>(this T tween, object target) where T : Tween
		{
			tween.target = target;
			return tween;
		}

		public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.onStart = action;
			return tween;
		}

		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.onComplete = action;
			return tween;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration, Vector3.LerpUnclamped, target);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration, Vector3.LerpUnclamped, target);
		}

		/// <summary>
		/// Turns through every degree between the angles, past 360 too.
		/// </summary>
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			// The mode argument is ignored in this stub, which lerps the Euler angles as plain
			// numbers, whereas DOTween's RotateMode.Fast takes the shortest way round. Because
			// localEulerAngles reads back in 0..360, a turn from 350 to 10 runs backwards through
			// 340 degrees here instead of forwards through 20.
			return DOTween.To(() => target.localEulerAngles, x => target.localEulerAngles = x, endValue, duration, Vector3.LerpUnclamped, target);
		}

		/// <summary>
		/// Shakes the scale out by punch and back, vibrato times, dying away to where it started;
		/// elasticity is how far it swings back past the start.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Add(target, duration, () => start = target.localScale, t =>
			{
				float wave = (float)Math.Sin(t * Math.PI * vibrato);
				target.localScale = start + punch * ((wave < 0 ? wave * elasticity : wave) * (1 - t));
			}).SetEase(Ease.Linear);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return DOTween.To(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration, DOTween.LerpUnclamped, target);
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}

	/// <summary>
	/// The easing curves: each maps the time fraction 0..1 to the value fraction.
	/// </summary>
	internal static class Easing
	{
		private const float BACK = 1.70158f;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InBack:
					return (BACK + 1) * t * t * t - BACK * t * t;
				case Ease.OutBack:
					return 1 + (BACK + 1) * Pow(t - 1, 3) + BACK * Pow(t - 1, 2);
				case Ease.OutElastic:
					return t <= 0 || t >= 1 ? t : Pow(2, -10 * t) * (float)Math.Sin((t * 10 - 0.75f) * (2 * Math.PI / 3)) + 1;
				case Ease.OutBounce:
					return Bounce(t);
				case Ease.InOutQuint:
					return t < 0.5f ? 16 * Pow(t, 5) : 1 - Pow(-2 * t + 2, 5) / 2;
				case Ease.InOutExpo:
					return t <= 0 || t >= 1 ? t : t < 0.5f ? Pow(2, 20 * t - 10) / 2 : (2 - Pow(2, -20 * t + 10)) / 2;
				case Ease.OutExpo:
					return t >= 1 ? 1 : 1 - Pow(2, -10 * t);
				default:
					return 1 - (1 - t) * (1 - t);
			}
		}

		private static float Bounce(float t)
		{
			const float n = 7.5625f;
			const float d = 2.75f;
			if (t < 1 / d)
			{
				return n * t * t;
			}
			if (t < 2 / d)
			{
				t -= 1.5f / d;
				return n * t * t + 0.75f;
			}
			if (t < 2.5f / d)
			{
				t -= 2.25f / d;
				return n * t * t + 0.9375f;
			}
			t -= 2.625f / d;
			return n * t * t + 0.984375f;
		}

		private static float Pow(float x, float y)
		{
			return (float)Math.Pow(x, y);
		}
	}
}
