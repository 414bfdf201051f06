// Part of the DOTween stand-in (DG.Tweening, Demigiant): the hidden object whose Update plays the
// tweens not placed in a sequence, in scaled time.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	class TweenRunner : MonoBehaviour
	{
		static TweenRunner host;

		List<Tween> tweens = new List<Tween>();
		List<float> elapsed = new List<float>();

		internal static void Play(Tween tween)
		{
			if (host == null)
			{
				host = new GameObject("[DOTween]").AddComponent<TweenRunner>();
			}
			host.tweens.Add(tween);
			host.elapsed.Add(0f);
		}

		internal static void Stop(Tween tween)
		{
			if (host == null)
			{
				return;
			}
			int i = host.tweens.IndexOf(tween);
			if (i >= 0)
			{
				host.tweens.RemoveAt(i);
				host.elapsed.RemoveAt(i);
			}
		}

		void Update()
		{
			for (int i = 0; i < tweens.Count; i++)
			{
				Tween tween = tweens[i];
				elapsed[i] += Time.deltaTime;
				tween.Goto(Mathf.Min(elapsed[i], tween.Duration));
				if (elapsed[i] >= tween.Duration)
				{
					tweens.RemoveAt(i);
					elapsed.RemoveAt(i);
					i--;
				}
			}
		}
	}
}
