// Stand-in for Unity's Resources and TextAsset: assets are files under Application.dataPath/Resources (and, for LoadAssetAtPath, under the project).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; }

		public TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			this.bytes = bytes;
		}

		// decoded as UTF-8 (or the BOM's encoding), without the BOM
		public string text { get { return AssetFiles.Decode(bytes); } }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			return AssetFiles.FromFile(Application.dataPath + "/Resources/" + path, systemTypeInstance);
		}

		// editor call: "Assets/<path>.<ext>", the project's Assets folder being Application.dataPath
		public static Object LoadAssetAtPath(string assetPath, Type type)
		{
			string path = assetPath.Replace('\\', '/');
			if (path.StartsWith("Assets/")) path = path.Substring(7);
			string file = Application.dataPath + "/" + path;
			return AssetFiles.FromFile(Path.ChangeExtension(file, null), type, Path.GetExtension(file));
		}
	}

	// Turns a file's bytes into the asset asked for (shared by Resources and AssetBundle).
	static class AssetFiles
	{
		static readonly string[] textExts = { ".xml", ".txt", ".bytes" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static string Decode(byte[] data)
		{
			using (StreamReader reader = new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8, true))
			{
				return reader.ReadToEnd();
			}
		}

		// file: path without extension; ext: the one extension to try (else .xml/.txt/.bytes/.prefab). Loaded once, like Unity.
		public static Object FromFile(string file, Type type, string ext = null)
		{
			string key = file + "|" + ext + "|" + type;
			Object obj;
			if (loaded.TryGetValue(key, out obj) && obj != null) return obj;
			string[] exts = ext != null ? new[] { ext } : new[] { ".xml", ".txt", ".bytes", ".prefab" };
			foreach (string e in exts)
			{
				if (File.Exists(file + e))
				{
					obj = FromBytes(Path.GetFileName(file), e, File.ReadAllBytes(file + e), type);
					if (obj != null) break;
				}
			}
			// nothing there: art is not in the repo, and an untyped Load of it is an image
			if (obj == null) obj = Blank(type == typeof(Object) ? typeof(Texture2D) : type, Path.GetFileName(file), null);
			loaded[key] = obj;
			return obj;
		}

		// ".xml/.txt/.bytes" -> TextAsset, ".prefab" -> prefab template, else a blank of the asked type
		public static Object FromBytes(string name, string ext, byte[] data, Type type)
		{
			bool text = Array.IndexOf(textExts, ext.ToLowerInvariant()) >= 0;
			if (text && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(name, data);
			if (ext == ".prefab" && type.IsAssignableFrom(typeof(GameObject))) return Prefab.Build(name, Decode(data));
			return Blank(type, name, text ? Decode(data) : null);
		}

		// Art and other assets: a blank object of the asked type, or, when the type has
		// `public static <type> FromText(string)` and a text file is there, what that makes of it.
		// No blank for TextAsset, GameObject, components and plain Object: the game checks those for null.
		public static Object Blank(Type type, string name, string text)
		{
			if (type == typeof(Object) || type == typeof(TextAsset) || type == typeof(GameObject)
				|| typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
			Object obj;
			MethodInfo fromText = type.GetMethod("FromText", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
			if (text != null && fromText != null)
			{
				obj = (Object)fromText.Invoke(null, new object[] { text });
			}
			else
			{
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
				if (ctor == null) ctor = type.GetConstructors()[0];
				ParameterInfo[] ps = ctor.GetParameters();
				object[] args = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
				{
					args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
				}
				obj = (Object)ctor.Invoke(args);
			}
			obj.name = name;
			return obj;
		}
	}
}
