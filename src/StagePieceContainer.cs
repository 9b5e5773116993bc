/*
 * Defines stage pieces. Each piece has a length in meters and an array of placements, and each
 * placement names a general spawner with its start meter, position, boss flag and connected
 * landform settings. StagePieceContainer loads the pieces on first access and saves them to an XML
 * file through BaseContainer. Copy builds clones whose element arrays hold new StagePieceElement
 * objects.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class StagePieceElement
{
	public bool isBoss;

	public string GeneralSpawnerName;
	public int startMeter;

	public Vector3 position;

    public bool usingConnectedLandForm;
    public int ConnectedLandFormNum;

    /// <summary>
    /// Member-wise copy; position is a Vector3 struct and is copied by value.
    /// </summary>
    public StagePieceElement
	Copy() {
		StagePieceElement clone = new StagePieceElement{
			GeneralSpawnerName = this.GeneralSpawnerName.ToString(),
			startMeter = this.startMeter,
			position = this.position,
            isBoss = this.isBoss,
            usingConnectedLandForm = this.usingConnectedLandForm,
            ConnectedLandFormNum = this.ConnectedLandFormNum
		};
		return clone;
	}
}

[System.Serializable]
public class StagePieceData : BaseContainerElement 
{
	public int stagePieceLengthMeter;
	public StagePieceElement[] elementList;

	public void
	Clear() {
		stagePieceLengthMeter = 0;
		elementList = null;
	}

	public StagePieceData
	Copy() {
		StagePieceData clone = new StagePieceData();
		clone.name = name.ToString();
		clone.stagePieceLengthMeter = stagePieceLengthMeter;

		// The clone's array is allocated at the source's length when the first non-null entry is
		// found, so null slots stay in place. For example, [null, P] becomes [null, P'], while a
		// null, empty or all-null source leaves the clone's elementList null.
		for( int i = 0; null != elementList && i < elementList.Length; ++i) {
			StagePieceElement _pieceElement = elementList[i];
			if( null == _pieceElement) {
				continue;
			}
			StagePieceElement copied = _pieceElement.Copy();
			if( null != copied) {
				if( null == clone.elementList) {
					clone.elementList = new StagePieceElement[elementList.Length];
				}
				clone.elementList[i] = copied;
			}
		}
		
		return clone;
	}
}

public class StagePieceContainer : BaseContainer<StagePieceData> {
	static string localPath = Application.dataPath + "/AssetDatas/Xmls/Managed/";
	static string fileName = "StagePieceData.xml";

	static string AssetBundleName = "StagePieceData";
	static string applicationPath = "Xmls/StagePieceData";

	static StagePieceContainer instance = null;
	public static StagePieceContainer Instance {
		get {
			if( null == instance ) {
				instance = ScriptableObject.CreateInstance( "StagePieceContainer" ) as StagePieceContainer;
				instance.Load();
			}
			return instance;
		}
	}

	public override void Save () {
		// Writes to Application.dataPath plus "/AssetDatas/Xmls/Managed/StagePieceData.xml"; Load
		// passes AssetBundleName to LoadData instead.
		string path = Path.Combine( localPath, fileName );
		SaveData( path );
	}
	
	public override void Load () {
		LoadData( AssetBundleName, true);
	}
}
