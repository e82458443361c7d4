// Stand-in for DOTween's extension methods (settings, sequence building, Transform and UI shortcuts, the jump tween).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

		public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t); return s; }
		public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
		public static Sequence PrependInterval(this Sequence s, float interval) { s.Shift(interval); return s; }
	}

	public static class ShortcutExtensions
	{
		static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
		static float Lerp(float a, float b, float t) => a + (b - a) * t;

		static Tweener Axis(Transform tr, int axis, float end, float duration) =>
			new TweenerCore<float>(tr, () => tr.position[axis], v => { var p = tr.position; p[axis] = v; tr.position = p; }, end, duration, Lerp);

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
			=> new TweenerCore<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
		public static Tweener DOMoveX(this Transform target, float endValue, float duration) => Axis(target, 0, endValue, duration);
		public static Tweener DOMoveY(this Transform target, float endValue, float duration) => Axis(target, 1, endValue, duration);

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
			=> new TweenerCore<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
			=> new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOValue(this Slider target, float endValue, float duration)
			=> new TweenerCore<float>(target, () => target.value, v => target.value = v, endValue, duration, (a, b, t) => a + (b - a) * t);
	}

	public static class DOJumpExtensions
	{
		/// <summary>Moves to endValue while hopping up numJumps times, each hop peaking jumpPower above the straight path.</summary>
		public static Tween DOJumpVertical(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping, bool local)
		{
			return new TweenerCore<Vector3>(target, () => local ? target.localPosition : target.position,
				v => { if (local) target.localPosition = v; else target.position = v; }, endValue, duration, (a, b, t) =>
				{
					float hop = t * Mathf.Max(1, numJumps) % 1f;
					var v = a + (b - a) * t + Vector3.up * (jumpPower * 4f * hop * (1f - hop));
					return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
				}).SetEase(Ease.Linear);
		}
	}
}
