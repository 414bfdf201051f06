// Stand-in for UnityEngine.SystemInfo (Unity 4 engine): facts about the device the game runs on,
// set by the host as it sets Screen; this machine's until then and after a reset.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceModel { get; set; }

		// Megabytes of memory.
		public static int systemMemorySize { get; set; }

		public static string operatingSystem { get; set; }

		static SystemInfo()
		{
			Reset();
		}

		// The hardware's product name as the firmware gives it (Linux), else "PC"; the memory the
		// program may use.
		internal static void Reset()
		{
			const string dmi = "/sys/class/dmi/id/product_name";
			string model = File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : "";
			deviceModel = model.Length > 0 ? model : "PC";
			systemMemorySize = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
			operatingSystem = RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : "");
		}
	}
}
