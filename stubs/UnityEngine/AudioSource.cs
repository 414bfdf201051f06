// Stand-in for UnityEngine.AudioSource (Unity 4 engine): no sound is made; a played clip counts as
// playing for its length (in real time, faster with pitch) unless it loops.
using System;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float minDistance { get; set; } = 1f;

		[NonSerialized] bool playing;
		[NonSerialized] float position;
		[NonSerialized] float lastRealtime;

		public bool isPlaying { get { return playing; } }

		// Starts the clip from its beginning.
		public void Play()
		{
			if (clip == null) return;
			position = 0;
			playing = true;
			lastRealtime = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			playing = false;
		}

		void Update()
		{
			float now = Time.realtimeSinceStartup;
			if (playing)
			{
				position += (now - lastRealtime) * pitch;
				if (!loop && (clip == null || position >= clip.length))
					playing = false;
			}
			lastRealtime = now;
		}

		void OnDisable()
		{
			Stop();
		}
	}
}
