/*
 * List-based counterpart to BaseContainer, where elements are matched through IEquatable rather
 * than keyed by name. Add and Modify use List.Contains, which relies on T's Equals. Modify removes
 * the match returned by modifyFind and appends the new data. LoadData clears the list and refills
 * it from an XML array deserialized out of a Resources text asset.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class BaseListContainer<T> : UnityEngine.ScriptableObject
	where T : IEquatable<T>
{
	#region Containers
	public List<T> Elements = new List<T>();
	#endregion

	#region Interfaces
	public bool Add(T data)
	{
		// An element equal to the new one by Equals blocks the add and returns false.
		if(Elements.Contains(data))
		{
			return false;
		}
		Elements.Add(data);

		return true;
	}
	public bool Modify(T data)
	{
		if(!Elements.Contains(data))
		{
			return false;
		}

		// By default this returns the argument itself, so Remove deletes the first element equal
		// to it. Subclasses can override it to return the stored instance instead.
		T findData = modifyFind(data);

		if(findData == null) return false;

		Elements.Remove(findData);
		// The replacement is appended, so a modified entry moves to the end of the list.
		Elements.Add(data);

		return true;
	}

	protected virtual T modifyFind(T data)
	{
		return data;
	}

	public virtual void Save(){}
	public virtual void SaveData(string loadPath)
	{
		using(FileStream save_xml = new FileStream (loadPath, FileMode.Create))
		{
			XmlTextWriter writer = new XmlTextWriter (save_xml, Encoding.UTF8);

			T[] arr = new T[Elements.Count];
			// ToArray's result replaces the preallocated array.
			arr = Elements.ToArray();

			XmlSerializer serializer = new XmlSerializer(typeof(T[]));
			serializer.Serialize(writer, arr);

			writer.Close ();
		}
	}

	public virtual void Load(){}
	public virtual void LoadData(string loadPath)
	{
		if(Elements == null) Elements = new List<T>();
		Elements.Clear();

		XmlTextReader load_xml = Load_Application(loadPath);

		using(load_xml)
		{

			// A missing resource leaves the list cleared and empty.
			if(load_xml == null)
			{
				return;
			}

			XmlSerializer serializerCheck= new XmlSerializer(typeof(T[]));
			T[] data = serializerCheck.Deserialize(load_xml) as T[];
			if(data == null)
			{
				return;
			}

			foreach(T entry in data)
			{
				Elements.Add(entry);
			}
		}

	}

	XmlTextReader Load_Application(string loadpath)
	{
		TextAsset txtAsset = Resources.Load(loadpath) as TextAsset;
		if(txtAsset == null) return null;
		
		return new XmlTextReader(new StringReader(txtAsset.ToString()));
	}

	FileStream Load_WindowsEditor(string loadpath)
	{
		if(!File.Exists(loadpath)) return null;

		return new FileStream(loadpath, FileMode.Open);
	}


	protected GameObject makePrefabFromPath(string path)
	{

		return Resources.Load(path, typeof(GameObject)) as GameObject;
	}

	#endregion

	#region Events
	public void Check() { }
	#endregion
}
