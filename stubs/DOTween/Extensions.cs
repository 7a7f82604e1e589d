// Stand-in for DOTween's extension methods (DG.Tweening): the shortcuts that make a tween of a
// Transform, RectTransform, SpriteRenderer, CanvasGroup or UI graphic, and the settings and
// control calls on tweens.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
		internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

		internal static Color Lerp(Color a, Color b, float t)
		{
			return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
		}

		/// <summary>RotateMode.Fast: each angle turns the short way, at most 180 degrees.</summary>
		private static Vector3 ShortestFrom(Vector3 start, Vector3 end)
		{
			Func<float, float, float> near = (s, e) => e + ((s - e) % 360f + 540f) % 360f - 180f;
			return new Vector3(near(start.x, end.x), near(start.y, end.y), near(start.z, end.z));
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, Vector3.one * endValue, duration);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, Lerp, ShortestFrom);
		}

		public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new TweenerCore<Quaternion, Vector3, QuaternionOptions>(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Lerp, ShortestFrom);
		}
	}

	public static class ShortcutExtensions43
	{
		public static TweenerCore<Color, Color, ColorOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			var end = target.color;
			end.a = endValue;
			return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, end, duration, ShortcutExtensions.Lerp);
		}
	}

	public static class ShortcutExtensions46
	{
		/// <summary>
		/// snapping is ignored in this stub, unlike DOTween, which rounds the position to whole
		/// numbers while it moves when snapping is true.
		/// </summary>
		public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return new TweenerCore<Vector2, Vector2, VectorOptions>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, ShortcutExtensions.Lerp);
		}

		private static TweenerCore<Color, Color, ColorOptions> ColorOf(Graphic target, Color endValue, float duration)
		{
			return new TweenerCore<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, endValue, duration, ShortcutExtensions.Lerp);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this Image target, Color endValue, float duration)
		{
			return ColorOf(target, endValue, duration);
		}

		public static TweenerCore<Color, Color, ColorOptions> DOColor(this RawImage target, Color endValue, float duration)
		{
			return ColorOf(target, endValue, duration);
		}

		public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new TweenerCore<float, float, FloatOptions>(target, () => target.alpha, a => target.alpha = a, endValue, duration, ShortcutExtensions.Lerp);
		}

		/// <summary>Writes the end text in, from its first character to its last.</summary>
		public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
		{
			// Rich-text tags are written in one character at a time in this stub, unlike DOTween,
			// which skips over them when richTextEnabled is true. scrambleMode and scrambleChars
			// are ignored.
			Func<string, string, float, string> lerp = (a, b, t) => b.Substring(0, (int)Math.Round(b.Length * Math.Clamp(t, 0f, 1f)));
			return new TweenerCore<string, string, StringOptions>(target, () => target.text, s => target.text = s, endValue, duration, lerp);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			DOTween.Remove(t);
			s.Add(t, t.FullDuration);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.Add(callback, 0);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.duration += interval;
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			return t.SetEase(ease, t.overshoot);
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			t.ease = ease;
			t.overshoot = overshoot;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			return t.SetLoops(loops, t.loopType);
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops;
			t.loopType = loopType;
			return t;
		}
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween; with complete, first puts it at its end and runs OnComplete.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (complete && !float.IsInfinity(t.FullDuration) && !t.completed)
				t.GotoElapsed(t.FullDuration);
			t.killed = true;
		}

		/// <summary>Tweens play from their creation, so this changes nothing.</summary>
		public static T Play<T>(this T t) where T : Tween
		{
			return t;
		}
	}
}
