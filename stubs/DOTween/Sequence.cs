// Stand-in for DOTween's DG.Tweening.Sequence (Demigiant): tweens and pauses played one after the
// other.
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		List<Tween> items = new List<Tween>();
		List<float> starts = new List<float>();
		float duration;
		int current;

		internal override float Duration
		{
			get { return duration; }
		}

		internal void Add(Tween tween)
		{
			items.Add(tween);
			starts.Add(duration);
			duration += tween.Duration;
		}

		internal void AddInterval(float interval)
		{
			duration += interval;
		}

		// Finishes each tween whose end has passed before starting the next.
		internal override void Goto(float time)
		{
			while (current < items.Count && time >= starts[current])
			{
				Tween tween = items[current];
				float local = time - starts[current];
				if (local < tween.Duration)
				{
					tween.Goto(local);
					return;
				}
				tween.Goto(tween.Duration);
				current++;
			}
		}
	}
}
