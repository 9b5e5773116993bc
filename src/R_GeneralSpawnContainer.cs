/*
 * Describes general spawner entries and holds them in a container that is loaded on first access.
 * An entry has a list of NPCs, each with a wait time, position and FSM name, plus a random area
 * and creation-time range, refeatCount and refeatInterval, and a landform option. Each data class
 * offers Clear to reset its fields in place and Copy to build a clone. Copying an entry clones its
 * NPC list and its landform option, while prefab GameObject references are shared between the
 * original and the clone. Loading and saving are delegated to BaseContainer through LoadData and
 * SaveData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

[System.Serializable]
public class SpawnNpcData {
	public float spawnWaitTime;

	[HideInInspector]
	public string prefabName;
	[HideInInspector]
	public string prefabPath;

	/// <summary>
	/// XmlIgnore keeps the GameObject out of the XML, so only the prefabName and prefabPath strings
	/// are written, and npcPrefab is not restored by XML deserialization.
	/// </summary>
	[XmlIgnore]
	public GameObject npcPrefab;

	public Vector3 position;

	public string loadFsm;


	public void
	Clear() {
		prefabName = string.Empty;
		prefabPath = string.Empty;
		npcPrefab = null;
		position = Vector3.zero;
		loadFsm = string.Empty;

		spawnWaitTime = 0;
	}

	/// <summary>
	/// Member-wise clone: position is a Vector3 struct and is copied by value, while npcPrefab
	/// points to the same GameObject as the original.
	/// </summary>
	public SpawnNpcData
	Copy() {
		SpawnNpcData clone = new SpawnNpcData
		{
			prefabName = prefabName,
			prefabPath = prefabPath,
			npcPrefab = npcPrefab,
			position = position,
			loadFsm = loadFsm,

			spawnWaitTime = spawnWaitTime
		}; 
		return clone; 
	}
}

[System.Serializable]
public class landformOption 
{
	[XmlIgnore]
	public GameObject prefab;

    /// <summary>
    /// These fields are XML attributes, so a landform option serializes as one element carrying
    /// prefab, downSpeed, flip and useEmptyLandform.
    /// </summary>
    [XmlAttribute("prefab")]
    [HideInInspector]
    public string prefabName;

	[XmlAttribute("downSpeed")]
	public float downSpeed;


    [XmlAttribute("flip")]
    public bool flip;


	[XmlAttribute("useEmptyLandform")]
	public bool useEmptyLandform;

	public void
	Clear() {
		prefab = null;
		prefabName = string.Empty;
		downSpeed = 0;

		flip = false;

	    useEmptyLandform = false;
	}

	public landformOption
	Copy() {
		landformOption clone = new landformOption();

        clone.useEmptyLandform = this.useEmptyLandform;

        // When useEmptyLandform is set, the clone's prefab and prefabName stay null whatever the
        // source holds.
        if (!clone.useEmptyLandform) {
    		clone.prefab = this.prefab;
	    	clone.prefabName = this.prefabName.ToString();
        }

		clone.downSpeed = this.downSpeed;
        clone.flip = this.flip;

		return clone;
	}
}

[System.Serializable]
public class R_GeneralSpawneElement : BaseContainerElement 
{
	public GeneralSpawnType _type;
	public List<SpawnNpcData> spawnNpcList;

	public Vector2 randomRectSize;
	public float randomCreateTimeMin;
	public float randomCreateTimeMax;

	public int refeatCount;
	public float refeatInterval;

	public landformOption landformOptionData;

	/// <summary>
	/// spawnNpcList is dropped to null rather than emptied, while landformOptionData, if present,
	/// is reset in place and kept.
	/// </summary>
	public void
	Clear() {
		name = string.Empty;
		_type = GeneralSpawnType.GroupSpawn;
		spawnNpcList = null;
		refeatCount = 0;
		refeatInterval = 0;
		if( null != landformOptionData)
		{
			landformOptionData.Clear();
		}
		randomRectSize = Vector2.zero;
		randomCreateTimeMin = 0;
		randomCreateTimeMax = 0;
	}

	public R_GeneralSpawneElement
	Copy() {
		R_GeneralSpawneElement clone = new R_GeneralSpawneElement();
		clone.name = this.name.ToString();
		clone._type = this._type;

		// A null or empty source list leaves the clone's spawnNpcList null; otherwise each
		// SpawnNpcData is copied separately, so edits to the clone's entries do not reach the
		// original.
		if( null != this.spawnNpcList && this.spawnNpcList.Count > 0)
		{
			if( null == clone.spawnNpcList )
			{
				clone.spawnNpcList = new List<SpawnNpcData>();
			}
			clone.spawnNpcList.Clear();
			for( int i = 0; i < this.spawnNpcList.Count; ++i)
			{
				clone.spawnNpcList.Add( this.spawnNpcList[i].Copy() );
			}
		}
		
		clone.refeatInterval = this.refeatInterval;
		clone.refeatCount = this.refeatCount;

		// The clone's landformOptionData stays null when the source has none.
		if( null != this.landformOptionData)
		{
			clone.landformOptionData = this.landformOptionData.Copy();
		}

		clone.randomRectSize.x = this.randomRectSize.x;
		clone.randomRectSize.y = this.randomRectSize.y;
		
		clone.randomCreateTimeMin = this.randomCreateTimeMin;
		clone.randomCreateTimeMax = this.randomCreateTimeMax;

		return clone;
	}
}


public class R_GeneralSpawnContainer : BaseContainer<R_GeneralSpawneElement>
{
	static string localPath = Application.dataPath + "/AssetDatas/Xmls/Managed/";
	static string fileName = "R_GeneralSpawnerData.xml";

	static string AssetBundleName = "R_GeneralSpawnerData";
	static string applicationPath = "Xmls/R_GeneralSpawnerData";

	static R_GeneralSpawnContainer instance = null;
	/// <summary>
	/// Creates the single container by type name and loads it on first access; later reads reuse
	/// it.
	/// </summary>
	public static R_GeneralSpawnContainer Instance {
		get {
			if( null == instance ) {
				instance = ScriptableObject.CreateInstance( "R_GeneralSpawnContainer" ) as R_GeneralSpawnContainer;
				instance.Load();
			}
			return instance;
		}
	}

	public override void Save () {
		// Writes to Application.dataPath plus "/AssetDatas/Xmls/Managed/R_GeneralSpawnerData.xml";
		// Load does not use this path but passes AssetBundleName to LoadData.
		string path = Path.Combine( localPath, fileName );
		SaveData( path );
	}
	
	public override void Load () {
		LoadData( AssetBundleName, true);
	}

	protected override void
	initElement( R_GeneralSpawneElement entry) {
		for( int i = 0; i < entry.spawnNpcList.Count; ++i) {
			SpawnNpcData s = entry.spawnNpcList[i];
		}
	}
}
