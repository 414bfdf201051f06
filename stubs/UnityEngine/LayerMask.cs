// Stand-in for UnityEngine.LayerMask (Unity 4 engine): a bit mask of layers, and the layer names
// of the project settings (ProjectSettings/TagManager.txt beside the program: "<index> <name>"
// lines are layers, single names are tags, # starts a comment line).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct LayerMask
	{
		static Dictionary<string, int> layers;
		int mask;

		public static implicit operator int(LayerMask mask) { return mask.mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.mask = intVal; return m; }

		public static int NameToLayer(string layerName)
		{
			if (layers == null)
			{
				Dictionary<string, int> map = new Dictionary<string, int>();
				string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.txt");
				if (File.Exists(file))
					foreach (string raw in File.ReadAllLines(file))
					{
						string[] f = raw.Trim().Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
						int index;
						if (f.Length == 2 && !f[0].StartsWith("#") && int.TryParse(f[0], out index))
							map[f[1].Trim()] = index;
					}
				layers = map;
			}
			int layer;
			return layerName != null && layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
