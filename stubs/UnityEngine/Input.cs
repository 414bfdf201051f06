// Stand-in for UnityEngine.Input (Unity 4 engine): keys, touches and tilt as the host feeds them.
// A key pressed or released reads as down/up until the end of the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

		public static int touchCount { get; set; }
		public static Vector3 acceleration { get; set; }

		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

		// Host entry: the key goes down or up.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key))
				pressed.Add(key);
			else if (!down && held.Remove(key))
				released.Add(key);
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			touchCount = 0;
			acceleration = new Vector3(0, 0, 0);
		}
	}
}
