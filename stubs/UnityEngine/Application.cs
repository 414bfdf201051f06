// Stand-in for UnityEngine.Application (Unity 4 engine): platform, data folders, level name and
// network state, all set by the host; Quit sends OnApplicationQuit to every live behaviour.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		static string dataPath, streamingPath;

		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName { get; set; } = "";
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// Default: the folder "PersistentData" beside the program, made on first use.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static string streamingAssetsPath
		{
			get { return streamingPath ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
			set { streamingPath = value; }
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			foreach (GameObject go in EngineLoop.sceneObjects.ToArray())
				if (go.Live)
					foreach (Component c in go.components.ToArray())
						EngineLoop.Send(c, "OnApplicationQuit");
		}

		// The data folders stay: they are the device's, and a restart finds its files there.
		internal static void Reset()
		{
			platform = RuntimePlatform.LinuxPlayer;
			loadedLevelName = "";
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
