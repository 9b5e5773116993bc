/*
 * Generic ScriptableObject base for XML-backed tables whose elements are keyed by their name
 * attribute. Subclasses override Load and Save to call LoadData and SaveData with their own paths.
 * They may also override initElement to prepare each entry before it is stored. LoadData reads
 * text from a Resources asset or an asset bundle, deserializes it as a TValue array with
 * XmlSerializer, and rebuilds Elements. SaveData writes the current values back as an array.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[System.Serializable]
public class BaseContainerElement {
	[XmlAttribute("name")] public string name;
}


public class BaseContainer<TValue> : UnityEngine.ScriptableObject
	where TValue : BaseContainerElement
{
	#region Containers
	public Dictionary<string, TValue> Elements = new Dictionary<string, TValue>();
	#endregion

	#region Interfaces
	/// <summary>
	/// Returns false and leaves the table unchanged when the name already exists.
	/// </summary>
	public bool Add(string name, TValue data)
	{
		if(Elements.ContainsKey(name))
		{
			return false;
		}

		Elements.Add(name, data);

		return true;
	}
	/// <summary>
	/// Only replaces an existing entry; it returns false for an absent name and never inserts.
	/// </summary>
	public bool Modify(string name, TValue data)
	{
		if(!Elements.ContainsKey(name))
		{
			return false;
		}
		
		Elements.Remove(name);
		Elements.Add(name, data);

		return true;
	}

	public virtual void Save(){}
	protected virtual void SaveData(string loadPath)
	{
		// FileMode.Create truncates an existing file before writing.
		using(FileStream save_xml = new FileStream (loadPath, FileMode.Create))
		{
			XmlTextWriter writer = new XmlTextWriter (save_xml, Encoding.UTF8);

			// Element order in the saved file follows the dictionary's enumeration order.
			TValue[] arr = new TValue[Elements.Count];
			Elements.Values.CopyTo(arr, 0);

			XmlSerializer serializer = new XmlSerializer(typeof(TValue[]));
			serializer.Serialize(writer, arr);

			writer.Close ();
		}
	}

	public virtual void Load(){}
	protected virtual void LoadData(string loadPath, bool loadAssetBundle = false)
	{
		if(Elements == null) Elements = new Dictionary<string, TValue>();
		// Clearing first means a missing or empty source leaves the table empty rather than
		// holding the previous contents.
		Elements.Clear();

		
		XmlTextReader load_xml = null;

		if(loadAssetBundle)
		{
			load_xml = Load_AssetBundle(loadPath);
		}
		else
		{
			load_xml = Load_Application(loadPath);
		}

		using(load_xml)
		{
			
			// Load_Application returns null when the resource is missing; a using block on a null
			// reference is allowed.
			if(load_xml == null)
			{
				return;
			}

			XmlSerializer serializerCheck= new XmlSerializer(typeof(TValue[]));
			TValue[] data = serializerCheck.Deserialize(load_xml) as TValue[];
			if(data == null)
			{
				return;
			}

			foreach(TValue entry in data)
			{
				initElement(entry);

				// Dictionary.Add throws on a duplicate name, so every name in the file must be
				// unique.
				Elements.Add(entry.name, entry);
			}
		}

	}

	protected virtual void initElement(TValue entry)
	{

	}

	XmlTextReader Load_Application(string loadpath)
	{
		TextAsset txtAsset = Resources.Load(loadpath) as TextAsset;

		if(txtAsset == null)
		{
			return null;
		}
		
		return new XmlTextReader(new StringReader(txtAsset.ToString()));
	}

	protected XmlTextReader Load_AssetBundle(string bundleName)
	{
		TextAsset txtAsset = ManagedAssetManager.getAsset(bundleName) as TextAsset;
		return new XmlTextReader(new StringReader(txtAsset.ToString()));
	}

	FileStream Load_WindowsEditor(string loadpath)
	{
		if(!File.Exists(loadpath)) return null;

		return new FileStream(loadpath, FileMode.Open);
	}


	protected GameObject makePrefabFromPath(string path)
	{
		// The given path must omit the extension, because ".prefab" is appended here.
		return Resources.LoadAssetAtPath(path + ".prefab", typeof(GameObject)) as GameObject;
	}
	#endregion

	#region Events
	public void Check() { }
	#endregion
}
