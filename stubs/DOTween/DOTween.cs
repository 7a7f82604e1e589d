// Stand-in for DG.Tweening.DOTween: keeps the live tweens and advances them each frame by the
// scaled delta time from the Update of a "[DOTween]" GameObject, made when a tween is created (as
// DOTween does), and made again if a scene reload destroyed it.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static DOTweenComponent _component;

		internal static void Add(Tween tween)
		{
			_tweens.Add(tween);
			if (_component == null)
				_component = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
		}

		/// <summary>A tween placed in a Sequence is played by it.</summary>
		internal static void Remove(Tween tween)
		{
			_tweens.Remove(tween);
		}

		internal static void Update(float deltaTime)
		{
			foreach (var tween in _tweens.ToArray())
				if (!tween.killed)
					tween.Update(deltaTime);
			_tweens.RemoveAll(t => t.killed);
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3, Vector3, VectorOptions>(null, getter, setter, endValue, duration, ShortcutExtensions.Lerp);
		}

		/// <summary>Kills every tween without completing it.</summary>
		public static void Clear(bool destroy = false)
		{
			foreach (var tween in _tweens)
				tween.killed = true;
			_tweens.Clear();
		}

		/// <summary>Tweens are kept in a list that grows as needed.</summary>
		public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity) { }
	}

	internal class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Update(Time.deltaTime);
		}
	}
}
