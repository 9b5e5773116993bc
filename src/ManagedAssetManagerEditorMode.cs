/*
 * Builds an editor-side catalogue of managed assets. It scans every file under Assets/AssetDatas,
 * keeps those inside the managed folder, loads each one, registers it in ManagedAssetManager's
 * cache, and writes the name, type and path list to prefabManagerEditor.xml. LoadData reads that
 * XML back and registers each entry. If any stored path no longer loads, it rescans and returns
 * false. Load and research both do a full rescan rather than reading the file.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

public static class ManagedAssetManagerEditorMode
{
	/// <summary>
	/// This path is relative to Application.dataPath and is searched recursively.
	/// </summary>
	private static readonly string prefabPath = "/AssetDatas/";
	private static readonly string infoDataPath = Application.dataPath + "/AssetDatas/prefabManagerEditor.xml";
	 
	public static void Load()
	{
		searchPrefab( prefabPath );
	}
	
	public static void research()
	{
		searchPrefab( prefabPath );
	}
	
	public static void searchPrefab( string path , string containFolder = null )
	{
		DirectoryInfo directory = new DirectoryInfo( Application.dataPath + path );
		FileInfo[] files = directory.GetFiles( "*.*" , SearchOption.AllDirectories );
		
		List<AssetInfo> resultInfos = new List<AssetInfo>();
		
		string FindString = "Assets";
		
		foreach( FileInfo info in files )
		{
			// 우선 관리대상 폴더인지 체크
			if( info.FullName.Contains( "\\" + AssetBundleDefine.managedFolder + "\\" ) == false ) continue;
			
			// meta 파일 제외
			if( string.Compare( info.Extension , ".meta" ) == 0 ) continue;

			// A null or empty containFolder accepts every managed folder; otherwise the path must
			// also pass through that folder.
			if( string.IsNullOrEmpty( containFolder ) == false )
			{
				// 이 곳에는 containFolder라는 폴더명이 필수적으로 포함되어 있어야 한다.
				if( info.FullName.Contains( "\\" + containFolder + "\\" ) == false ) continue;
			}
			
			// 맨 앞 Asset 부터 잘라낸다.
			int findIndex = info.FullName.IndexOf( "\\" + FindString + "\\" ) + 1;
			// The folder tests match only backslash separators. For
			// "C:\P\Assets\AssetDatas\M\a.prefab", IndexOf gives 4, plus 1 is 5, and the cut
			// yields "Assets\AssetDatas\M\a.prefab". Without "\Assets\" in the path, IndexOf
			// returns -1, the index becomes 0, and the whole path is kept.
			int length = info.FullName.Length - findIndex;
			string subString = info.FullName.Substring( findIndex , length );

			UnityEngine.Object loadObject = Resources.LoadAssetAtPath( subString , typeof( UnityEngine.Object ) );
			// Files that fail to load are left out of both the cache and the saved list.
			if( loadObject == null )
			{
				continue;
			}
			
			AssetInfo data = new AssetInfo();
			data.name = loadObject.name;
			data.type = AssetBundleDefine.getType( loadObject.GetType() );
			
			data.url = subString;
	
			resultInfos.Add( data );
			
			ManagedAssetInfo managedInfo = new ManagedAssetInfo();
			managedInfo.assetName = loadObject.name;
			managedInfo.assetType = AssetBundleDefine.getType( loadObject.GetType() );
			managedInfo.managedAsset = loadObject;

			ManagedAssetManager.AddCachingAssetInfo( managedInfo );
		}
		
		// FileMode.Create overwrites the file, so it holds only this scan's results.
		SaveData( infoDataPath , resultInfos );
		
		ManagedAssetManager.logPrefabs();
	}
	
	private static void SaveData( string loadPath , List<AssetInfo> datas )
	{
		using( FileStream stream = new FileStream( loadPath , FileMode.Create ) )
		{
			XmlTextWriter writer = new XmlTextWriter( stream , Encoding.UTF8 );
			XmlSerializer serializer = new XmlSerializer( typeof( AssetInfo[] ) );
			
			serializer.Serialize( writer , datas.ToArray() );
			
			writer.Close();
		}
	}

	/// <returns>
	/// True : data correct
	/// False : data incorrect
	/// </returns>
	private static bool LoadData( string loadPath )
	{
		if( File.Exists( loadPath ) == false ) return false;

		using( FileStream stream = new FileStream( loadPath , FileMode.Open ) )
		{
			if( stream == null ) return false;

			XmlSerializer deserializer = new XmlSerializer( typeof( AssetInfo[] ) );
			AssetInfo[] datas = deserializer.Deserialize( stream ) as AssetInfo[];

			if( datas == null ) return false;
			
			foreach( AssetInfo info in datas )
			{
				UnityEngine.Object loadObject = Resources.LoadAssetAtPath( info.url , typeof( UnityEngine.Object ) );
				
				// Entries registered before the failing one stay in the cache when the rescan
				// runs.
				if( loadObject == null )
				{
					searchPrefab( prefabPath );
					return false;
				}
				
				ManagedAssetInfo managedInfo = new ManagedAssetInfo();
				managedInfo.assetName = loadObject.name;
				managedInfo.assetType = AssetBundleDefine.getType( loadObject.GetType() );
				
				// bundleName is filled only on this path; searchPrefab leaves it unset.
				managedInfo.bundleName = info.name;
				managedInfo.managedAsset = loadObject;

				ManagedAssetManager.AddCachingAssetInfo( managedInfo );
			}
			
			stream.Close();
			
			ManagedAssetManager.logPrefabs();
		}
		
		return true;
	}
}
