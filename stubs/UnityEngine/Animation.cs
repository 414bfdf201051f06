// Stand-in for UnityEngine.Animation (Unity 4 engine): plays clips by time. A clip plays once at
// its state's speed (backwards when negative) and stops at its end, rewound. Clips carry no
// curves here, so nothing is posed.
using System.Collections;
using System.Collections.Generic;

using System;

namespace UnityEngine
{
	public sealed class Animation : Behaviour
	{
		// Host entries, as set in the inspector: the default clip and the clip list.
		public AnimationClip clip { get; set; }
		public AnimationClip[] animations;

		[NonSerialized] List<AnimationState> states;

		List<AnimationState> States()
		{
			if (states == null)
			{
				states = new List<AnimationState>();
				if (clip != null) states.Add(new AnimationState(clip));
				if (animations != null)
					foreach (AnimationClip c in animations)
						if (c != null && Find(c.name) == null) states.Add(new AnimationState(c));
			}
			return states;
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in states)
				if (s.clip.name == name) return s;
			return null;
		}

		public AnimationState this[string name] { get { States(); return Find(name); } }

		public IEnumerator GetEnumerator()
		{
			return States().GetEnumerator();
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States())
					if (s.playing) return true;
				return false;
			}
		}

		public bool Play()
		{
			return clip != null && Play(clip.name);
		}

		// Stops the other clips; a clip already playing goes on from where it is.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states)
				if (s != state) Stop(s);
			state.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States())
				Stop(s);
		}

		static void Stop(AnimationState s)
		{
			s.playing = false;
			s.time = 0;
		}

		public void Sample()
		{
		}

		void Update()
		{
			foreach (AnimationState s in States())
			{
				if (!s.playing) continue;
				s.time += Time.deltaTime * s.speed;
				if ((s.speed >= 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0))
					Stop(s);
			}
		}
	}
}
