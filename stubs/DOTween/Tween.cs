// Stand-in for DOTween's core (Tween, Tweener, Sequence, Ease, DOTween): tweens advance on the engine's clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Unlike DOTween's Ease, this enum ends at InOutBounce and has no Flash, InFlash, OutFlash or
	/// InOutFlash eases.
	/// </summary>
	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
	}

	public abstract class Tween
	{
		internal float duration, position;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete, onUpdate;
		internal object target;
		internal bool active = true, playing = true, backwards, completed, autoKill = true, inSequence;

		/// <summary>Moves to the given time (0..duration), firing OnUpdate and, on arrival, OnComplete.</summary>
		internal void Goto(float time)
		{
			position = Mathf.Clamp(time, 0f, duration);
			Apply(position);
			onUpdate?.Invoke();
			if (position < duration || backwards) completed = false;
			else if (!completed) { completed = true; onComplete?.Invoke(); }
		}

		internal abstract void Apply(float time);
		internal virtual bool TargetGone() => target is UnityEngine.Object o && o == null;

		internal void Step(float dt)
		{
			Goto(position + (backwards ? -dt : dt));
			if (backwards ? position <= 0f : completed)
			{
				if (autoKill && !backwards) active = false;
				else playing = false;
			}
		}

		internal static float Evaluate(Ease ease, float t)
		{
			const float s = 1.70158f, s2 = s * 1.525f;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
				case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
				case Ease.InQuad: case Ease.InCubic: case Ease.InQuart: case Ease.InQuint: return Mathf.Pow(t, Power(ease));
				case Ease.OutQuad: case Ease.OutCubic: case Ease.OutQuart: case Ease.OutQuint: return 1f - Mathf.Pow(1f - t, Power(ease));
				case Ease.InOutQuad: case Ease.InOutCubic: case Ease.InOutQuart: case Ease.InOutQuint:
					return t < 0.5f ? Mathf.Pow(2f * t, Power(ease)) / 2f : 1f - Mathf.Pow(2f - 2f * t, Power(ease)) / 2f;
				case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case Ease.InOutExpo: return t <= 0f || t >= 1f ? t : t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
				case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
				case Ease.OutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
				case Ease.InOutCirc: return t < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
				case Ease.InElastic: return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * 2f * Mathf.PI / 3f);
				case Ease.OutElastic: return t <= 0f || t >= 1f ? t : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * 2f * Mathf.PI / 3f) + 1f;
				case Ease.InOutElastic: return t < 0.5f ? Evaluate(Ease.InElastic, 2f * t) / 2f : 0.5f + Evaluate(Ease.OutElastic, 2f * t - 1f) / 2f;
				case Ease.InBack: return t * t * ((s + 1f) * t - s);
				case Ease.OutBack: return 1f + (t - 1f) * (t - 1f) * ((s + 1f) * (t - 1f) + s);
				case Ease.InOutBack: return t < 0.5f ? 4f * t * t * ((s2 + 1f) * 2f * t - s2) / 2f : ((2f * t - 2f) * (2f * t - 2f) * ((s2 + 1f) * (2f * t - 2f) + s2) + 2f) / 2f;
				case Ease.InBounce: return 1f - Evaluate(Ease.OutBounce, 1f - t);
				case Ease.OutBounce:
					const float n = 7.5625f, d = 2.75f;
					if (t < 1f / d) return n * t * t;
					if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
					if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
					t -= 2.625f / d; return n * t * t + 0.984375f;
				case Ease.InOutBounce: return t < 0.5f ? (1f - Evaluate(Ease.OutBounce, 1f - 2f * t)) / 2f : (1f + Evaluate(Ease.OutBounce, 2f * t - 1f)) / 2f;
				default: return Evaluate(Ease.OutQuad, t);
			}
		}

		static float Power(Ease e) => e <= Ease.InOutQuad ? 2f : e <= Ease.InOutCubic ? 3f : e <= Ease.InOutQuart ? 4f : 5f;
	}

	public abstract class Tweener : Tween { }

	/// <summary>Tweens one value from where it is when the tween starts to its end value.</summary>
	internal sealed class TweenerCore<T> : Tweener
	{
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly T end;
		T start;
		bool started;

		public TweenerCore(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
		{
			this.target = target; this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp;
			DOTween.Add(this);
		}

		internal override void Apply(float time)
		{
			if (!started) { start = getter(); started = true; }
			setter(lerp(start, end, duration <= 0f ? 1f : Evaluate(ease, time / duration)));
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

		internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

		internal void Add(float at, Tween t)
		{
			t.inSequence = true;
			items.Add(new KeyValuePair<float, Tween>(at, t));
			duration = Mathf.Max(duration, at + t.duration);
		}

		internal void Shift(float interval)
		{
			for (int i = 0; i < items.Count; i++) items[i] = new KeyValuePair<float, Tween>(items[i].Key + interval, items[i].Value);
			duration += interval;
		}

		internal override void Apply(float time)
		{
			float t = duration <= 0f ? duration : Evaluate(ease, time / duration) * duration;
			foreach (var item in items)
			{
				var child = item.Value;
				if (t >= item.Key && (!child.completed || t < item.Key + child.duration)) child.Goto(t - item.Key);
			}
		}

		internal override bool TargetGone() => items.Exists(i => i.Value.TargetGone());
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenRunner runner;

		public static Sequence Sequence() => new Sequence();

		/// <summary>Registers a tween with the runner; after an engine reset the old runner is gone and the list starts fresh.</summary>
		internal static void Add(Tween t)
		{
			if (runner == null)
			{
				tweens.Clear();
				runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
				UnityEngine.Object.DontDestroyOnLoad(runner.gameObject);
			}
			if (!tweens.Contains(t)) tweens.Add(t);
		}

		internal static void Update(float dt)
		{
			foreach (var t in tweens.ToArray())
			{
				if (!t.active || t.inSequence) continue;
				if (t.TargetGone()) { t.active = false; continue; }
				if (t.playing) t.Step(dt);
			}
			tweens.RemoveAll(t => !t.active || t.inSequence);
		}
	}

	internal class DOTweenRunner : MonoBehaviour
	{
		void Update() => DOTween.Update(Time.deltaTime);
	}
}
