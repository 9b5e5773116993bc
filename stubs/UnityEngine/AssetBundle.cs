// Stand-in for Unity's AssetBundle: the stand-in's bundle is a zip whose entries are the assets, each named by its file
// name without extension ("StageData.xml" is asset "StageData"); .xml/.txt/.bytes give TextAsset, .prefab a prefab.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		// asset name -> (extension, bytes)
		readonly Dictionary<string, KeyValuePair<string, byte[]>> entries = new Dictionary<string, KeyValuePair<string, byte[]>>();
		readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal AssetBundle(byte[] zip)
		{
			using (ZipArchive archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					if (entry.Name.Length == 0) continue;
					MemoryStream data = new MemoryStream();
					using (Stream s = entry.Open()) s.CopyTo(data);
					entries[Path.GetFileNameWithoutExtension(entry.Name)] = new KeyValuePair<string, byte[]>(Path.GetExtension(entry.Name), data.ToArray());
				}
			}
		}

		// the same object each time for a name and type, null when there is no such asset
		public Object Load(string name, Type type)
		{
			string key = name + "|" + type;
			Object obj;
			if (loaded.TryGetValue(key, out obj)) return obj;
			KeyValuePair<string, byte[]> entry;
			if (!entries.TryGetValue(name, out entry)) return null;
			obj = AssetFiles.FromBytes(name, entry.Key, entry.Value, type);
			loaded[key] = obj;
			return obj;
		}

		// the bundle's data goes; the objects already loaded stay (the game only calls Unload(false))
		public void Unload(bool unloadAllLoadedObjects)
		{
			// Unload(true) keeps the loaded objects too in this stub, unlike Unity, which destroys
			// them.
			entries.Clear();
			loaded.Clear();
		}
	}
}
