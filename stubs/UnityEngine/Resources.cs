// Stand-in for UnityEngine.Resources (Unity 4 engine): loads `Resources/<path>.<ext>` beside the
// program: images (.png, .jpg) as Texture2D, sounds (.wav, .ogg) as AudioClip, anything else as
// TextAsset. A loaded asset is kept and given again until it is unloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class Resources
	{
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			string name = Path.GetFileName(full);
			foreach (string file in Directory.GetFiles(dir))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
					continue;
				Object asset;
				if (!loaded.TryGetValue(file, out asset))
				{
					asset = Read(file);
					asset.name = Path.GetFileNameWithoutExtension(file);
					loaded[file] = asset;
				}
				if (systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		static Object Read(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png":
				case ".jpg":
				case ".jpeg":
					// The file's pixels are never read, so the texture is empty, unlike Unity,
					// which loads the image.
					return new Texture2D();
				case ".wav":
				case ".ogg":
					return new AudioClip(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
				default:
					return new TextAsset(File.ReadAllText(file, Encoding.UTF8));
			}
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> entry in new List<KeyValuePair<string, Object>>(loaded))
				if (ReferenceEquals(entry.Value, assetToUnload))
					loaded.Remove(entry.Key);
		}

		public static void UnloadUnusedAssets()
		{
			// Drops every cached asset, used or not, so a later Load makes a new object; Unity
			// unloads only unreferenced assets.
			loaded.Clear();
		}
	}
}
