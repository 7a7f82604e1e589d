// Stand-in for DOTween's tweens (DG.Tweening): a Tweener moves one value from where it is when it
// starts to its end value over its duration (after its delay, with loops and ease), then runs
// OnComplete; a Sequence plays its tweens, intervals and callbacks one after another.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease
	{
		Linear,
		InCirc,
		OutCirc,
		OutQuad,
		OutExpo,
		OutBack,
		OutBounce,
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental,
	}

	public enum RotateMode
	{
		Fast,
	}

	public enum ScrambleMode
	{
		None,
	}

	public struct FloatOptions { }
	public struct VectorOptions { }
	public struct QuaternionOptions { }
	public struct ColorOptions { }
	public struct StringOptions { }

	public abstract class Tween
	{
		internal float delay;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal float overshoot = 1.70158f;
		internal TweenCallback onComplete;
		internal bool killed;
		internal bool completed;
		private float _elapsed;

		/// <summary>Delay and all loops; infinite with loops -1.</summary>
		internal float FullDuration {
			get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
		}

		/// <summary>Goes to this time after the delay (within all loops).</summary>
		internal abstract void Goto(float position);

		/// <summary>True when the target object was destroyed.</summary>
		internal virtual bool TargetGone {
			get { return false; }
		}

		/// <summary>The time since the tween began, delay included.</summary>
		internal void GotoElapsed(float elapsed)
		{
			if (elapsed < delay)
				return;
			Goto(Math.Min(elapsed, FullDuration) - delay);
			if (elapsed >= FullDuration && !completed) {
				completed = true;
				if (onComplete != null)
					onComplete();
			}
		}

		/// <summary>Advances a tween that is not inside a Sequence.</summary>
		internal void Update(float deltaTime)
		{
			if (TargetGone) {
				killed = true;
				return;
			}
			_elapsed += deltaTime;
			GotoElapsed(_elapsed);
			if (completed)
				killed = true;
		}

		/// <summary>Splits a position into the loop it is in and the time within that loop.</summary>
		internal int LoopAt(float position, out float time)
		{
			if (duration <= 0 || (loops >= 0 && position >= duration * loops)) {
				time = duration;
				return Math.Max(loops - 1, 0);
			}
			int loop = (int)(position / duration);
			time = position - loop * duration;
			return loop;
		}

		internal float Evaluate(float t)
		{
			switch (ease) {
			case Ease.Linear: return t;
			case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
			case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
			case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
			case Ease.OutBack: return (t - 1) * (t - 1) * ((overshoot + 1) * (t - 1) + overshoot) + 1;
			case Ease.OutBounce:
				if (t < 1 / 2.75f) return 7.5625f * t * t;
				if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
				if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
				return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
			default: return -t * (t - 2);
			}
		}
	}

	public abstract class Tweener : Tween
	{
	}

	/// <summary>T2 is the tweened value (its getter, setter and end value); T1 only names the target's type.</summary>
	public class TweenerCore<T1, T2, TPlugOptions> : Tweener
	{
		private readonly DOGetter<T2> _getter;
		private readonly DOSetter<T2> _setter;
		private readonly Func<T2, T2, float, T2> _lerp;
		private readonly Func<T2, T2, T2> _startFrom;
		private readonly UnityEngine.Object _target;
		private readonly T2 _end;
		private T2 _start;
		private bool _started;

		/// <param name="lerp">Unclamped: Incremental loops go past 1.</param>
		/// <param name="startFrom">Adjusts the start value to the end value (the shortest rotation).</param>
		internal TweenerCore(UnityEngine.Object target, DOGetter<T2> getter, DOSetter<T2> setter, T2 endValue, float duration, Func<T2, T2, float, T2> lerp, Func<T2, T2, T2> startFrom = null)
		{
			_target = target;
			_getter = getter;
			_setter = setter;
			_end = endValue;
			_lerp = lerp;
			_startFrom = startFrom;
			this.duration = duration;
			DOTween.Add(this);
		}

		internal override bool TargetGone {
			get { return !ReferenceEquals(_target, null) && _target == null; }
		}

		internal override void Goto(float position)
		{
			if (!_started) {
				_started = true;
				_start = _startFrom == null ? _getter() : _startFrom(_getter(), _end);
			}
			float time;
			int loop = LoopAt(position, out time);
			float t = duration > 0 ? time / duration : 1f;
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				t = 1 - t;
			_setter(_lerp(_start, _end, Evaluate(t) + (loopType == LoopType.Incremental ? loop : 0)));
		}
	}

	/// <summary>Tweens, intervals and callbacks placed one after another on its own timeline.</summary>
	public sealed class Sequence : Tween
	{
		private readonly List<KeyValuePair<float, object>> _items = new List<KeyValuePair<float, object>>();
		private readonly HashSet<object> _done = new HashSet<object>();
		private int _loop;

		internal Sequence()
		{
			DOTween.Add(this);
		}

		internal override bool TargetGone {
			get { return _items.Exists(item => item.Value is Tween && ((Tween)item.Value).TargetGone); }
		}

		internal void Add(object item, float length)
		{
			_items.Add(new KeyValuePair<float, object>(duration, item));
			duration += length;
		}

		internal override void Goto(float position)
		{
			float time;
			int loop = LoopAt(position, out time);
			for (; _loop < loop; _loop++) {
				Play(duration);
				_done.Clear();
				foreach (var item in _items)
					if (item.Value is Tween)
						((Tween)item.Value).completed = false;
			}
			Play(time);
		}

		/// <summary>Puts every item that has begun at this time of the loop; callbacks run once a loop.</summary>
		private void Play(float time)
		{
			foreach (var item in _items) {
				if (time < item.Key || _done.Contains(item.Value))
					continue;
				var tween = item.Value as Tween;
				if (tween != null) {
					tween.GotoElapsed(time - item.Key);
					if (tween.completed)
						_done.Add(tween);
				} else {
					_done.Add(item.Value);
					((TweenCallback)item.Value)();
				}
			}
		}
	}
}
