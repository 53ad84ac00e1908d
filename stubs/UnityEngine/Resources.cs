// Stand-in for the Unity engine: Resources, TextAsset, AssetBundle and PlayerPrefs, read from and kept in plain files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public sealed class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes);
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly string[] textExt = { ".txt", ".bytes", ".csv", ".json", ".xml" };
		static readonly Type[] art = { typeof(Texture2D), typeof(Texture), typeof(Sprite), typeof(Material), typeof(Font), typeof(AudioClip), typeof(Shader), typeof(RuntimeAnimatorController), typeof(AnimationClip) };

		// Text files become TextAssets, .prefab descriptions GameObjects (see Prefab); art, which is
		// never shipped, is a blank object named after the path when its type is asked for.
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = LoadFile(Path.Combine(Host.ResourcesRoot, path), systemTypeInstance);
			if (o != null) o.name = Path.GetFileName(path);
			return o;
		}

		internal static Object LoadFile(string basePath, Type type)
		{
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string e in textExt)
					if (File.Exists(basePath + e)) return new TextAsset(File.ReadAllBytes(basePath + e));
			if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(basePath + ".prefab"))
				return Prefab.Build(File.ReadAllLines(basePath + ".prefab"), Path.GetFileName(basePath));
			return Blank(type, Path.GetFileName(basePath));
		}

		internal static Object Blank(Type type, string name)
		{
			if (!art.Contains(type)) return null;
			Object o = type == typeof(Texture2D) || type == typeof(Texture) ? new Texture2D(2, 2)
				: type == typeof(Sprite) ? Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f))
				: type == typeof(Material) ? new Material(name)
				: type == typeof(Shader) ? Shader.Find(name)
				: (Object)Activator.CreateInstance(type, true);
			o.name = name;
			if (o is Sprite s) s.texture.name = name;
			return o;
		}

		/// <summary>
		/// Unity unloads unused assets in the background and returns an operation that finishes
		/// later. This stub only forces a .NET garbage collection and returns an operation that is
		/// already done. Nothing loaded through Resources is freed or marked destroyed.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); return new AsyncOperation { isDone = true }; }
		public static void UnloadAsset(Object assetToUnload) { if (assetToUnload != null) assetToUnload.destroyed = true; }
	}

	// A bundle file here is a zip whose entries are named like Resources paths (x.txt, x.prefab, ...).
	public sealed class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		public static AssetBundle CreateFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			try
			{
				AssetBundle b = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
				using (ZipArchive zip = ZipFile.OpenRead(path))
					foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name != ""))
						using (MemoryStream m = new MemoryStream()) { e.Open().CopyTo(m); b.entries[e.FullName] = m.ToArray(); }
				return b;
			}
			catch (InvalidDataException) { Debug.LogError("Not an asset bundle: " + path); return null; }
		}

		public Object Load(string name) => Load(name, typeof(Object));
		public Object Load(string name, Type type)
		{
			string key = entries.Keys.FirstOrDefault(k => Path.ChangeExtension(k, null).Equals(name, StringComparison.OrdinalIgnoreCase)
				|| Path.GetFileNameWithoutExtension(k).Equals(name, StringComparison.OrdinalIgnoreCase));
			if (key == null) return null;
			string ext = Path.GetExtension(key).ToLowerInvariant();
			// A .prefab entry becomes a GameObject whatever type is asked for, while Unity's Load
			// returns only an asset of the asked type. When no type is given, an entry that is
			// neither a prefab nor an image becomes a TextAsset of its raw bytes.
			Object o = ext == ".prefab" ? Prefab.Build(Encoding.UTF8.GetString(entries[key]).Split('\n'), name)
				: ext == ".png" || ext == ".jpg" ? Resources.Blank(type == typeof(Object) ? typeof(Texture2D) : type, name)
				: type == typeof(Object) || type == typeof(TextAsset) ? new TextAsset(entries[key])
				: Resources.Blank(type, name);
			if (o != null) o.name = name;
			return o;
		}
		/// <summary>
		/// The argument is ignored, so objects already loaded from the bundle stay as they are,
		/// whereas Unity with true also destroys them. The bundle itself is emptied, so every later
		/// Load gives null.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { entries.Clear(); destroyed = true; }
	}

	// A .prefab here is plain text, one line a step, indented by depth (two spaces or a tab):
	//   component TypeName        adds a component (found by type name in the loaded assemblies)
	//   child Name                adds a child; the lines indented under it describe it
	//   position x y z | scale x y z | size w h | layer Name | inactive | tag Name
	//   field Type.field value    sets a component's field (number, bool, string, enum, Color r g b a, Vector3 x y z,
	//                             an array: its elements)
	//   click Path Type.Method [n] the Button's onClick calls Method (with int n) of the component Type on the
	//                             object at Path from the root ('.' the root)
	// '#' starts a comment line. The root object is named after the file.
	internal static class Prefab
	{
		public static GameObject Build(IEnumerable<string> lines, string name)
		{
			GameObject root = new GameObject(name, false);
			List<GameObject> stack = new List<GameObject> { root };
			List<(UI.Button b, string[] w)> clicks = new List<(UI.Button, string[])>();
			foreach (string raw in lines)
			{
				string line = raw.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				int depth = 0, i = 0;
				while (i < line.Length && (line[i] == ' ' || line[i] == '\t')) { depth += line[i] == '\t' ? 2 : 1; i++; }
				depth /= 2;
				string[] w = line.Substring(i).Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
				string rest = w.Length > 1 ? w[1].Trim() : "";
				depth = Math.Min(depth, stack.Count - 1);
				stack.RemoveRange(depth + 1, stack.Count - depth - 1);
				GameObject g = stack[depth];
				switch (w[0])
				{
					case "child":
						GameObject c = new GameObject(rest, false);
						c.transform.SetParent(g.transform, false);
						stack.Add(c);
						break;
					case "component":
						Type t = FindType(rest) ?? throw new ArgumentException("prefab " + name + ": no component type " + rest);
						g.AddComponent(t);
						break;
					case "position": g.transform.localPosition = Vec(rest); break;
					case "scale": g.transform.localScale = Vec(rest); break;
					case "size": ((RectTransform)g.AddComponent(typeof(RectTransform))).sizeDelta = Vec(rest); break;
					case "layer": g.layer = LayerMask.NameToLayer(rest); break;
					case "tag": g.tag = rest; break;
					case "inactive": g.active = false; break;
					case "field":
						string[] f = rest.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
						int dot = f[0].LastIndexOf('.');
						Component comp = g.components.FirstOrDefault(x => x.GetType().Name == f[0].Substring(0, dot) || x.GetType().FullName == f[0].Substring(0, dot));
						FieldInfo fi = comp?.GetType().GetField(f[0].Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
						if (fi == null) throw new ArgumentException("prefab " + name + ": no field " + f[0]);
						fi.SetValue(comp, Parse(fi.FieldType, f.Length > 1 ? f[1] : ""));
						break;
					case "click": clicks.Add((g.GetComponent<UI.Button>(), rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))); break;
					default: throw new ArgumentException("prefab " + name + ": unknown line " + line);
				}
			}
			foreach (var (b, cw) in clicks)
			{
				Transform t = cw[0] == "." ? root.transform : root.transform.Find(cw[0]);
				int dot = cw[1].LastIndexOf('.');
				Component target = t?.gameObject.components.FirstOrDefault(x => x.GetType().Name == cw[1].Substring(0, dot));
				if (b == null || target == null) throw new ArgumentException("prefab " + name + ": no button or target for click " + string.Join(" ", cw));
				b.onClick.m_PersistentCalls.Add(new Events.PersistentCall { target = target, method = cw[1].Substring(dot + 1), arg = cw.Length > 2 ? cw[2] : null });
			}
			return root;
		}

		static float[] Nums(string s) => s.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
		static Vector3 Vec(string s) { float[] n = Nums(s); return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0); }

		static object Parse(Type t, string v)
		{
			if (t == typeof(string)) return v.Length >= 2 && v[0] == '"' && v[v.Length - 1] == '"' ? v.Substring(1, v.Length - 2).Replace("\\n", "\n") : v;
			if (t.IsEnum) return Enum.Parse(t, v);
			if (t == typeof(Vector3)) return Vec(v);
			if (t.IsArray) { string[] p = v.Split((char[])null, StringSplitOptions.RemoveEmptyEntries); Array a = Array.CreateInstance(t.GetElementType(), p.Length); for (int i = 0; i < p.Length; i++) a.SetValue(Parse(t.GetElementType(), p[i]), i); return a; }
			if (t == typeof(Vector2)) return (Vector2)Vec(v);
			if (t == typeof(Color)) { float[] n = Nums(v); return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f); }
			if (typeof(Object).IsAssignableFrom(t)) return Resources.Load(v, t);
			return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}

		internal static Type FindType(string name) =>
			AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Game" ? 0 : 1)
				.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
				.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
	}

	// Kept in <persistentDataPath>/PlayerPrefs.txt, one "key<TAB>value" a line (escaped), read on first use, written by Save.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string folder;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		static Dictionary<string, string> Values
		{
			get
			{
				// Unity keeps one store for the game, but here the store follows
				// persistentDataPath. When that folder changes, values not yet saved are dropped
				// and the new folder's file is read in their place.
				if (values != null && folder == Application.persistentDataPath) return values;
				folder = Application.persistentDataPath;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string[] p in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2))
						values[Uri.UnescapeDataString(p[0])] = Uri.UnescapeDataString(p[1]);
				return values;
			}
		}

		public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
		public static void SetString(string key, string value) => Values[key] = value;
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
		public static void Save() => File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
	}
}
