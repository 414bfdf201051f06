// Stand-in for UnityEngine.AssetBundle (Unity 4 engine): the prefabs a bundle file holds. Bundles
// are engine content, so the host registers them by file name (AssetBundle.Register); a WWW that
// fetched such a file gives the bundle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		static Dictionary<string, GameObject[]> registry = new Dictionary<string, GameObject[]>();

		GameObject[] prefabs;

		AssetBundle(string name, GameObject[] prefabs)
		{
			this.name = name;
			this.prefabs = prefabs;
		}

		// Host entry: the prefabs (EngineLoop.CreatePrefab) held by the bundle file of this name.
		public static void Register(string bundleFileName, params GameObject[] prefabs)
		{
			registry[bundleFileName] = prefabs;
		}

		internal static void ClearRegistry()
		{
			registry.Clear();
		}

		internal static AssetBundle Open(string bundleFileName)
		{
			GameObject[] held;
			return registry.TryGetValue(bundleFileName, out held) ? new AssetBundle(bundleFileName, held) : null;
		}

		public Object Load(string name, Type type)
		{
			if (prefabs != null)
				foreach (GameObject prefab in prefabs)
					if (prefab != null && prefab.name == name && type.IsInstanceOfType(prefab))
						return prefab;
			return null;
		}

		// Nothing more loads from the bundle; what was loaded stays.
		public void Unload(bool unloadAllLoadedObjects)
		{
			prefabs = null;
		}
	}
}
