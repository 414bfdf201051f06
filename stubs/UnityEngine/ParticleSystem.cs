// Stand-in for UnityEngine.ParticleSystem (Unity 4 engine): no particles are drawn; the system
// keeps the times it emitted, so it is alive while it emits or while particles emitted last
// are within their lifetime.
using System;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		// Host entries, as set in the inspector (Unity's defaults).
		public float duration = 5f;
		public bool loop = true;
		public float startLifetime = 5f;

		[NonSerialized] bool playing;
		bool emission = true;
		[NonSerialized] float start;
		[NonSerialized] float lastEmit = float.NegativeInfinity;
		[NonSerialized] float cleared = float.NegativeInfinity;

		bool Emitting(float now)
		{
			return playing && emission && (loop || now - start < duration);
		}

		// Brings lastEmit up to now before the state changes.
		float Advance()
		{
			float now = Time.time;
			if (playing && emission)
				lastEmit = loop ? now : System.Math.Min(now, start + duration);
			return now;
		}

		void OnEnable()
		{
			Play();
		}

		public float time
		{
			set { Advance(); start = Time.time - value; }
		}

		public bool enableEmission
		{
			set { Advance(); emission = value; }
		}

		public void Play()
		{
			float now = Advance();
			if (!Emitting(now))
			{
				playing = true;
				start = now;
			}
		}

		public void Stop()
		{
			Advance();
			playing = false;
		}

		public void Clear()
		{
			cleared = Advance();
		}

		public bool IsAlive(bool withChildren)
		{
			float now = Advance();
			bool alive = Emitting(now) || (lastEmit > cleared && now - lastEmit < startLifetime);
			if (withChildren)
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
					alive |= child != this && child.IsAlive(false);
			return alive;
		}
	}
}
