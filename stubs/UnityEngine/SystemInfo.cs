// Stand-in for UnityEngine.SystemInfo (Unity 4 engine): facts about the machine the game runs on.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		// The hardware's product name as the firmware gives it (Linux), else "PC".
		public static string deviceModel
		{
			get
			{
				const string dmi = "/sys/class/dmi/id/product_name";
				string model = File.Exists(dmi) ? File.ReadAllText(dmi).Trim() : "";
				return model.Length > 0 ? model : "PC";
			}
		}

		// Megabytes of memory the program may use.
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : ""); }
		}
	}
}
