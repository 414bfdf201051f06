// Stand-in for DOTween's DG.Tweening.Tweener (Demigiant): one value tweened from where it is when
// the tween starts to an end value, easing out (DOTween's default ease, out-quad).
namespace DG.Tweening
{
	public abstract class Tweener : Tween
	{
		float duration;
		bool started;

		protected Tweener(float duration)
		{
			this.duration = duration;
		}

		internal override float Duration
		{
			get { return duration; }
		}

		internal override void Goto(float time)
		{
			if (!started)
			{
				started = true;
				Begin();
			}
			float t = duration > 0f ? time / duration : 1f;
			Apply(t * (2f - t));
		}

		// Takes the start value.
		protected abstract void Begin();

		// Shows the value at eased progress t.
		protected abstract void Apply(float t);
	}
}
