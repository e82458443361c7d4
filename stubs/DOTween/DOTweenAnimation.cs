// Stand-in for DOTween Pro's DOTweenAnimation component (a tween set up in the inspector, played forward or backwards).
using UnityEngine;

namespace DG.Tweening
{
	public enum DOTweenAnimationType { None, Move, LocalMove, Scale }

	public class DOTweenAnimation : MonoBehaviour
	{
		public DOTweenAnimationType animationType;
		public float duration = 1f;
		public Ease easeType = Ease.OutQuad;
		public Vector3 endValueV3;
		public bool autoPlay = true;

		Tween tween;

		void Start()
		{
			CreateTween();
			if (!autoPlay) tween.playing = false;
		}

		void CreateTween()
		{
			if (tween != null) return;
			switch (animationType)
			{
				case DOTweenAnimationType.Move: tween = transform.DOMove(endValueV3, duration); break;
				case DOTweenAnimationType.LocalMove: tween = transform.DOLocalMove(endValueV3, duration); break;
				case DOTweenAnimationType.Scale: tween = transform.DOScale(endValueV3, duration); break;
				default: tween = DOTween.Sequence(); break;
			}
			tween.SetEase(easeType);
			tween.autoKill = false;
		}

		/// <summary>Plays the tween back towards its start values.</summary>
		public void DOPlayBackwards()
		{
			CreateTween();
			tween.backwards = true;
			tween.playing = true;
			DOTween.Add(tween);
		}
	}
}
