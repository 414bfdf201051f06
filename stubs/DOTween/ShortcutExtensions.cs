// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (Demigiant): the transform shortcut that
// tweens the local scale.
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Tweens a transform's local scale from its value when play begins toward endValue.
	/// </summary>
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Tweener tweener = new ScaleTweener(target, endValue, duration);
			TweenRunner.Play(tweener);
			return tweener;
		}

		class ScaleTweener : Tweener
		{
			Transform target;
			Vector3 from;
			Vector3 to;

			public ScaleTweener(Transform target, Vector3 to, float duration) : base(duration)
			{
				this.target = target;
				this.to = to;
			}

			protected override void Begin()
			{
				if (target != null) from = target.localScale;
			}

			protected override void Apply(float t)
			{
				if (target != null) target.localScale = Vector3.Lerp(from, to, t);
			}
		}
	}
}
