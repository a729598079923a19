// Stand-in for DOTween (namespace DG.Tweening), not DOTween itself: only the members that src/ calls.
// Each tween eases its value from where it is when it starts to its end over its duration, stepped
// once a frame by the engine stand-in after the scripts' Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public enum Ease { Linear, OutQuad }

	public enum LoopType { Yoyo }

	public abstract class Tween
	{
		internal object target;
		internal bool paused, done;

		// Moves the tween on by dt seconds; returns the time left over once it is done.
		internal abstract float Advance(float dt);
	}

	public class Tweener : Tween
	{
		Func<Vector3> get;
		Action<Vector3> set;
		Func<Vector3, Vector3> end;
		Func<float, float> curve;
		Vector3 from, to;
		bool begun;
		float duration, elapsed;
		int loops = 1;
		Ease ease = Ease.OutQuad;

		internal Tweener(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, Func<float, float> curve = null)
		{
			this.target = target;
			this.duration = duration;
			this.get = get;
			this.set = set;
			this.end = end;
			this.curve = curve;
			DOTween.tweens.Add(this);
		}

		public Tweener SetEase(Ease ease) { this.ease = ease; return this; }

		public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; return this; }

		public Tweener From()
		{
			to = get();
			from = end(to);
			begun = true;
			set(from);
			return this;
		}

		internal override float Advance(float dt)
		{
			if (!begun)
			{
				begun = true;
				from = get();
				to = end(from);
			}
			elapsed += dt;
			float total = loops < 0 ? float.MaxValue : duration * loops, left = 0;
			int loop;
			float p;
			if (elapsed >= total)
			{
				left = elapsed - total;
				done = true;
				loop = loops - 1;
				p = 1;
			}
			else
			{
				loop = (int)(elapsed / duration);
				p = elapsed / duration - loop;
			}
			if (loop % 2 == 1) p = 1 - p;
			set(from + (to - from) * (curve != null ? curve(p) : ease == Ease.Linear ? p : p * (2 - p)));
			return left;
		}
	}

	public class Sequence : Tween
	{
		List<Tween> queue = new List<Tween>();

		public Sequence Append(Tween t)
		{
			DOTween.tweens.Remove(t);
			queue.Add(t);
			return this;
		}

		internal override float Advance(float dt)
		{
			while (queue.Count > 0)
			{
				dt = queue[0].Advance(dt);
				if (!queue[0].done) return 0;
				queue.RemoveAt(0);
			}
			done = true;
			return dt;
		}
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence()
		{
			Sequence s = new Sequence();
			tweens.Add(s);
			return s;
		}

		internal static void Step(float dt)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.target is UnityEngine.Object o && !o) tweens.Remove(t);
				else if (!t.paused)
				{
					t.Advance(dt);
					if (t.done) tweens.Remove(t);
				}
			}
		}
	}

	public static class ShortcutExtensions
	{
		static Vector3 V(float f) { return new Vector3(f, 0, 0); }

		// Punch and shake: a damped swing that ends where it began.
		static float Swing(float p, int vibrato) { return (float)(Math.Sin(p * Math.PI * vibrato) * (1 - p)); }

		// The stand-in has no rotation, so a rotation punch or shake only takes its time.
		static Tweener Hold(object target, float duration)
		{
			return new Tweener(target, duration, () => Vector3.zero, v => { }, v => v);
		}

		public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
		{
			return new Tweener(r, duration, () => V(r.color.a), v => r.color = new Color(r.color.r, r.color.g, r.color.b, v.x), v => V(endValue));
		}

		public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration)
		{
			Vector3 moved = Vector3.zero;
			return new Tweener(t, duration, () => Vector3.zero, v => { t.position += v - moved; moved = v; }, v => byValue);
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return new Tweener(t, duration, () => t.localScale, v => t.localScale = v, v => endValue);
		}

		public static Tweener DOScale(this Transform t, float endValue, float duration)
		{
			return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		/// <summary>
		/// The elasticity argument is ignored, and the swing is always a sine of vibrato half-waves
		/// damped to zero by 1 - p; in DOTween, elasticity sets how far the punch swings back past
		/// the start.
		/// </summary>
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return new Tweener(t, duration, () => t.localScale, v => t.localScale = v, v => v + punch, p => Swing(p, vibrato));
		}

		public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return Hold(t, duration);
		}

		public static Tweener DOShakeRotation(this Camera c, float duration, float strength, int vibrato, float randomness)
		{
			return Hold(c, duration);
		}

		public static Tweener DOValue(this Slider s, float endValue, float duration)
		{
			return new Tweener(s, duration, () => V(s.value), v => s.value = v.x, v => V(endValue));
		}

		/// <summary>
		/// Snapping is ignored here; in DOTween, true rounds the animated value to whole numbers.
		/// </summary>
		public static Tweener DOAnchorPosY(this RectTransform r, float endValue, float duration, bool snapping)
		{
			return new Tweener(r, duration, () => V(r.anchoredPosition.y), v => r.anchoredPosition = new Vector2(r.anchoredPosition.x, v.x), v => V(endValue));
		}

		public static void DOKill(this Component c) { DOTween.tweens.RemoveAll(t => ReferenceEquals(t.target, c)); }

		public static void DOPause(this Component c) { DOTween.tweens.ForEach(t => t.paused |= ReferenceEquals(t.target, c)); }

		public static void DOPlay(this Component c) { DOTween.tweens.ForEach(t => t.paused &= !ReferenceEquals(t.target, c)); }
	}
}
