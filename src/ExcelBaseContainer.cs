/*
 * Base for table containers that keep rows in a dictionary keyed by TKey. Subclasses override Load
 * to call LoadData, which rebuilds the dictionary from an XML array found through Resources and
 * takes each row's key from a named property. SaveData writes all values back to a file as one
 * array. Add only accepts a new key, and Modify only accepts a key that is already present.
 */
using System.Collections.Generic;
using UnityEngine;

using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;

/// <summary>
/// 엑셀 관리 데이터들을 쉽게 처리 할 수 있도록 돕는 컨테이너입니다.
/// </summary>
public class ExcelBaseContainer<TKey, TValue> : ScriptableObject
{
    protected Dictionary<TKey, TValue> Elements = new Dictionary<TKey, TValue>();

    public bool Add(TKey _key, TValue _data)
    {
        if (Elements.ContainsKey(_key))
        {
            return false;
        }

        Elements.Add(_key, _data);
        return true;
    }

    /// <summary>
    /// Replaces the value of an existing key by removing it and adding it again; when the key is
    /// absent it returns false and changes nothing.
    /// </summary>
    public bool Modify(TKey _key, TValue _data) {
        if (!Elements.ContainsKey(_key)) {
            return false;
        }

        Elements.Remove(_key);
        Elements.Add(_key, _data);
        return true;
    }

    public virtual void Save() { }


    #region 유틸리티

    protected virtual void SaveData(string loadPath)
    {

        using (FileStream stream = new FileStream(loadPath, FileMode.Create))
        {
            XmlTextWriter wstream = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
            // Only values are written, and load recovers the keys from each row's key property.
            // Row order follows the dictionary's enumeration.
            TValue[] arr = new TValue[Elements.Count];
            Elements.Values.CopyTo(arr, 0);

            XmlSerializer serializer = new XmlSerializer(typeof(TValue[]));
            serializer.Serialize(wstream, arr);
            wstream.Close();
        }
    }

    public virtual void Load() { }

    protected virtual void LoadData(string loadPath, string keyName)
    {
        if (Elements == null)
        {
            Elements = new Dictionary<TKey, TValue>();
        }

        // Clearing first means a reload replaces the table instead of merging into it, and a read
        // that stops early below leaves it empty or partial.
        Elements.Clear();

        using (XmlTextReader stream = Load_Application(loadPath))
        {
            if (stream == null) return;

            XmlSerializer serializer = new XmlSerializer(typeof(TValue[]));
            TValue[] list = serializer.Deserialize(stream) as TValue[];
            if (list == null) return;

            foreach (var item in list)
            {
                // The key must be a property, because GetProperty does not find fields. A missing
                // property ends the loop, and for rows of one type this happens at the first row,
                // so nothing is added.
                PropertyInfo _prop = item.GetType().GetProperty(keyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (_prop == null) break;
                TKey _key = (TKey)_prop.GetValue(item, null);
                if (_key != null)
                {
                    // A key seen twice makes Dictionary.Add throw, which ends the load partway
                    // through.
                    Elements.Add(_key, item);
                }
            }

            stream.Close();
        }
    }

    protected XmlTextReader Load_Application(string loadpath)
    {
        TextAsset _xmlAsset = Resources.Load(loadpath) as TextAsset;
        XmlTextReader stream = new XmlTextReader(new StringReader(_xmlAsset.ToString()));
        // With no resolver, the reader does not fetch external DTDs or entities named in the XML.
        stream.XmlResolver = null;
        return stream;
    }

    protected XmlTextReader Load_AssetBundle(string bundleName)
    {
        TextAsset _xmlAsset = ManagedAssetManager.getAsset(bundleName) as TextAsset;
        XmlTextReader stream = new XmlTextReader(new StringReader(_xmlAsset.ToString()));
        stream.XmlResolver = null;
        return stream;
    }

    protected FileStream Load_WindowsEditor(string loadpath)
    {
        // Returns null instead of throwing when the file does not exist; the caller owns the
        // returned stream and must dispose it.
        if (!File.Exists(loadpath)) return null;
        return new FileStream(loadpath, FileMode.Open);
    }
    #endregion

    protected GameObject makePrefabFromPath(string path)
    {
        return Resources.Load(path, typeof(GameObject)) as GameObject;
    }

	public virtual void Check() { 
	}

    protected void getCheckError(bool checkCount = true) {
    }

}
