// Stand-in for the DOTween package (DG.Tweening), which NuGet does not serve: tweens advance with
// the host's frames over their duration, with From, SetEase (Linear, OutBack), OnComplete,
// SetLoops(-1) and DOText typing the text in; only the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { Linear, OutBack }

	public delegate void TweenCallback();

	public class Tweener
	{
		internal float duration, elapsed;
		internal int loops = 1;
		internal Ease? ease;
		internal TweenCallback onComplete;
		internal Action<float> apply;
		internal Action<bool> makeFrom;

		public Tweener From(bool isRelative = false)
		{
			makeFrom(isRelative);
			apply(0);
			return this;
		}
		public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
		public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
		public Tweener SetLoops(int loops) { this.loops = loops; return this; }

		internal bool Advance(float dt)
		{
			elapsed += dt;
			float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
			apply(Eased(t));
			if (t < 1) return true;
			if (loops < 0 || --loops > 0)
			{
				elapsed = 0;
				return true;
			}
			if (onComplete != null) onComplete();
			return false;
		}

		float Eased(float t)
		{
			if (ease == Ease.Linear) return t;
			if (ease == Ease.OutBack)
			{
				const float c1 = 1.70158f, c3 = c1 + 1;
				return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
			}
			return t * (2 - t);
		}
	}

	public static class DOTween
	{
		internal static List<Tweener> tweens = new List<Tweener>();

		/// <summary>
		/// Init has an empty body: a tween here starts when created and moves only when the host
		/// calls Step with a frame's time, whereas DOTween advances its tweens by itself every
		/// frame.
		/// </summary>
		public static void Init() { }

		internal static void Step(float dt)
		{
			foreach (Tweener tween in tweens.ToList())
				if (!tween.Advance(dt)) tweens.Remove(tween);
		}

		internal static Tweener To(Func<float> get, Action<float> set, float end, float duration)
		{
			float start = get();
			Tweener tween = new Tweener { duration = duration };
			tween.apply = t => set(start + (end - start) * t);
			tween.makeFrom = relative => { float now = get(); start = relative ? now + end : end; end = now; };
			tweens.Add(tween);
			return tween;
		}

		internal static Tweener To(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
		{
			Vector3 start = get();
			Tweener tween = new Tweener { duration = duration };
			tween.apply = t => set(Vector3.Lerp(start, end, t));
			tween.makeFrom = relative => { Vector3 now = get(); start = relative ? now + end : end; end = now; };
			tweens.Add(tween);
			return tween;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.To(() => t.localScale, v => t.localScale = v, endValue, duration);
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
		{
			return DOTween.To(() => t.localPosition, v => t.localPosition = v, endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
		{
			return DOTween.To(() => t.localPosition.y, v => t.localPosition = new Vector3(t.localPosition.x, v, t.localPosition.z), endValue, duration);
		}

		public static Tweener DOValue(this Slider slider, float endValue, float duration)
		{
			return DOTween.To(() => slider.value, v => slider.value = v, endValue, duration);
		}

		public static Tweener DOFade(this AudioSource source, float endValue, float duration)
		{
			return DOTween.To(() => source.volume, v => source.volume = v, endValue, duration);
		}

		public static Tweener DOText(this Text text, string endValue, float duration)
		{
			return DOTween.To(() => 0f, v => text.text = endValue.Substring(0, (int)(endValue.Length * v)), 1f, duration);
		}
	}
}
