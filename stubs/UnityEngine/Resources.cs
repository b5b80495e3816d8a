// Stand-in for the Unity engine's API: Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	// Reads files from the Resources folder beside the program (AppContext.BaseDirectory/Resources),
	// path matched without regard to case and extension. A file becomes a TextAsset (a .wav file an
	// AudioClip, a .prefab file a GameObject template: see Prefab). Art and sounds are not shipped: for
	// those, and for prefabs with no file, a blank asset of the asked-for type stands in (a GameObject
	// template, with no components, that can be instantiated). Each path gives the same asset each time.
	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + ":" + path.ToLowerInvariant();
			Object asset;
			if (s_Loaded.TryGetValue(key, out asset) && asset != null) return asset;
			asset = Create(path, systemTypeInstance);
			if (asset != null) s_Loaded[key] = asset;
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, Object> e in s_Loaded)
				if (e.Value == (object)assetToUnload) keys.Add(e.Key);
			foreach (string k in keys) s_Loaded.Remove(k);
		}

		internal static void Forget()
		{
			s_Loaded.Clear();
		}

		private static Object Create(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file = FindFile(path);
			if (file != null && file.EndsWith(".wav", StringComparison.OrdinalIgnoreCase) && type.IsAssignableFrom(typeof(AudioClip)))
				return WavClip(name, file);
			if (file != null && file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) && type.IsAssignableFrom(typeof(GameObject)))
				return Prefab(name, file);
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text = new TextAsset();
				text.name = name;
				text.m_Bytes = File.ReadAllBytes(file);
				return text;
			}
			if (type == typeof(TextAsset) || !typeof(Object).IsAssignableFrom(type)) return null;
			if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, false, true);
			if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name, false, true).AddComponent(type);
			Object blank = (Object)Object.NewInstance(type);
			blank.name = name;
			return blank;
		}

		// A PCM .wav file with the plain 44-byte header: a clip of its length (nothing is played).
		private static AudioClip WavClip(string name, string file)
		{
			byte[] b = File.ReadAllBytes(file);
			int channels = BitConverter.ToInt16(b, 22);
			int bytesPerSample = channels * BitConverter.ToInt16(b, 34) / 8;
			return AudioClip.Create(name, BitConverter.ToInt32(b, 40) / bytesPerSample, channels, BitConverter.ToInt32(b, 24), false, false);
		}

		// A .prefab file: a template holding, one a line, the components named (by type name) and the
		// field values set as "Component.field = value" (a number, bool, string or enum name; for an
		// engine object the resource path it loads). Lines starting with # are notes.
		private static GameObject Prefab(string name, string file)
		{
			GameObject go = new GameObject(name, false, true);
			foreach (string raw in File.ReadAllLines(file))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int eq = line.IndexOf('=');
				if (eq < 0)
				{
					go.AddComponent(ComponentType(line));
					continue;
				}
				string[] target = line.Substring(0, eq).Trim().Split('.');
				string value = line.Substring(eq + 1).Trim();
				Component c = go.GetComponent(target[0]);
				FieldInfo f = c.GetType().GetField(target[1]);
				Type ft = f.FieldType;
				object v = typeof(Object).IsAssignableFrom(ft) ? Load(value, ft)
					: ft.IsEnum ? Enum.Parse(ft, value)
					: Convert.ChangeType(value, ft, CultureInfo.InvariantCulture);
				f.SetValue(c, v);
			}
			return go;
		}

		// An engine type, else a type of an assembly built on the engine (loaded, or named by a loaded one).
		private static Type ComponentType(string name)
		{
			Type t = typeof(Object).Assembly.GetType("UnityEngine." + name);
			foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
			{
				AssemblyName[] refs = loaded.GetReferencedAssemblies();
				if (t != null || Array.FindIndex(refs, r => r.Name == "UnityEngine") < 0) continue;
				t = loaded.GetType(name);
				foreach (AssemblyName r in refs)
					if (t == null) t = Assembly.Load(r).GetType(name);
			}
			if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new ArgumentException("No component type named " + name);
			return t;
		}

		private static string FindFile(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string[] parts = path.Replace('\\', '/').Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(dir)) return null;
				bool last = i == parts.Length - 1;
				string found = null;
				foreach (string entry in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
				{
					string entryName = Path.GetFileName(entry);
					string stem = last ? Path.GetFileNameWithoutExtension(entryName) : entryName;
					if (string.Equals(stem, parts[i], StringComparison.OrdinalIgnoreCase) && (found == null || string.CompareOrdinal(entry, found) < 0)) found = entry;
				}
				if (found == null) return null;
				dir = found;
			}
			return dir;
		}
	}
}
