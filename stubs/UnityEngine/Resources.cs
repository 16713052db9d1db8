// Stand-in for the Unity engine's Resources (no engine on this machine).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads a prefab registered by the host under the path, or else a file under the Resources
	/// folder next to the program (sound files become AudioClips); null when nothing is found.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load (string path)
		{
			GameObject prefab;
			if (EngineHost.prefabs.TryGetValue(path, out prefab))
				return prefab;
			Object asset;
			if (loaded.TryGetValue(path, out asset))
				return asset;
			string file = FindFile(path);
			if (file == null)
				return null;
			if (string.Equals(Path.GetExtension(file), ".wav", StringComparison.OrdinalIgnoreCase))
				asset = AudioClip.FromWav(Path.GetFileNameWithoutExtension(file), file);
			if (asset != null)
				loaded[path] = asset;
			return asset;
		}

		public static T Load<T> (string path) where T : Object
		{
			Object asset = Load(path);
			T result = asset as T;
			if (result == null && asset is GameObject && typeof(Component).IsAssignableFrom(typeof(T)))
				result = ((GameObject)asset).GetComponent(typeof(T)) as T;
			return result;
		}

		internal static void ClearCache ()
		{
			loaded.Clear();
		}

		/// The file for "dir/name" with any extension; names match without regard to case, as the engine.
		static string FindFile (string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length; i++) {
				if (!Directory.Exists(dir))
					return null;
				string found = null;
				if (i < parts.Length - 1) {
					foreach (string d in Directory.GetDirectories(dir))
						if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase))
							found = d;
				}
				else {
					foreach (string f in Directory.GetFiles(dir))
						if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[i], StringComparison.OrdinalIgnoreCase) && !f.EndsWith(".meta")
							&& (found == null || f.EndsWith(".wav", StringComparison.OrdinalIgnoreCase)))
							found = f;
				}
				if (found == null)
					return null;
				dir = found;
			}
			return dir;
		}
	}
}
