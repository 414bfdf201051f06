// Stand-in for NGUI's RealTime (Tasharen NGUI 3.x): the unscaled length of the current frame, taken
// from Time.realtimeSinceStartup. A hidden object reads it every frame, so no frame is skipped.
using UnityEngine;

public class RealTime : MonoBehaviour
{
	static RealTime host;
	static float frameStart;
	static float frameLength;

	public static float deltaTime
	{
		get
		{
			if (host == null)
			{
				GameObject go = new GameObject("_RealTime");
				host = go.AddComponent<RealTime>();
				// The frame under way counts from its scaled length where time runs.
				frameLength = Time.timeScale > 0f ? Time.deltaTime / Time.timeScale : 0f;
				frameStart = Time.realtimeSinceStartup;
			}
			Refresh();
			return frameLength;
		}
	}

	static void Refresh()
	{
		float now = Time.realtimeSinceStartup;
		if (now > frameStart)
		{
			frameLength = now - frameStart;
			frameStart = now;
		}
		else if (now < frameStart)
		{
			// The clock was reset.
			frameLength = 0f;
			frameStart = now;
		}
	}

	void Update()
	{
		Refresh();
	}
}
