/*
 * Defines stage records. A StageLevelInfo identifies a stage by type, difficulty and level, and a
 * StageData pairs that info with the stage pieces it uses and their lengths in meters.
 * StageContainer loads these records on first access and can save them to an XML file under the
 * project's data path. getStage returns the first record whose level info matches the request. The
 * Copy methods build clones whose nested info and piece entries are new objects.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;


[System.Serializable]
public class StageElement {

	[SerializeField]
	public string stagePieceName;

	[SerializeField]
	public int lengthMeter;

	public StageElement
	Copy() {
		StageElement clone = new StageElement{
            stagePieceName = this.stagePieceName.ToString(),
			lengthMeter = this.lengthMeter
		};
		return clone;
	}
}

[System.Serializable]
public class StageLevelInfo
{
    public StageType _type;
    public StageDifficulty _difficulty;
    public int _level;
	
	public void
	Clear() {
		_type = StageType.none;
		_difficulty = StageDifficulty.none;
		_level = 0; 

	}

    public StageLevelInfo Copy()
    {
        StageLevelInfo _info = new StageLevelInfo
        {
            _type = this._type,
            _difficulty = this._difficulty,
            _level = this._level
        };

        return _info;
    }

    /// <summary>
    /// Compares type, difficulty and level field by field; this is an overload, not an override of
    /// object.Equals, so == and collections still compare references.
    /// </summary>
    public bool Equals(StageLevelInfo other)
    {
        if (other == null) return false;
        if (!other._type.Equals(_type)) return false;          // type 이 다를시 false
        if (!other._difficulty.Equals(_difficulty)) return false; // 난이도가 다를시 false
        if (!other._level.Equals(_level)) return false;        // 레벨이 다를시 false

        return true;
    }
}

[System.Serializable]
public class StageData : BaseContainerElement 
{
	// logic data
	public StageLevelInfo _levelInfo;
	public int FirstStagePieceMeter;

	[HideInInspector]
	public StageElement[] elementList;
	

	// initialize

	public void
	Clear() {
		// Resets the existing _levelInfo in place and drops elementList to null.
		_levelInfo.Clear();

		
		FirstStagePieceMeter = 0;

		elementList = null;
	}

	public StageData
	Copy() {
		StageData clone = new StageData();
		clone.name = name.ToString();

		clone._levelInfo = this._levelInfo.Copy();

		clone.FirstStagePieceMeter = FirstStagePieceMeter;

		// The clone's array is created only when a non-null entry is found, at the source's
		// length, so null slots keep their positions. For example, [A, null, B] copies to [A',
		// null, B'], while an empty or all-null array leaves the clone's elementList null.
		if( null != this.elementList) {
			for( int i = 0; i < this.elementList.Length; ++i) {
				if( null == this.elementList[i]) {
					continue;
				}

				if( null == clone.elementList) {
					clone.elementList = new StageElement[this.elementList.Length];
				}
				clone.elementList[i] = this.elementList[i].Copy();
			}
		}

		return clone;
	}
}

public class StageContainer : BaseContainer<StageData> {
	static string localPath = Application.dataPath + "/AssetDatas/Xmls/Managed/";
	static string fileName = "StageData.xml";

	static string AssetBundleName = "StageData";
	static string applicationPath = "Xmls/StageData";

	static StageContainer instance = null;
	public static StageContainer Instance {
		get {
			if( null == instance ) {
				instance = ScriptableObject.CreateInstance( "StageContainer" ) as StageContainer;
				instance.Load();
			}
			return instance;
		}
	}

	public override void Save () {
		// Writes to Application.dataPath plus "/AssetDatas/Xmls/Managed/StageData.xml"; Load
		// passes AssetBundleName to LoadData instead.
		string path = Path.Combine( localPath, fileName );
		SaveData( path );
	}
	
	public override void Load () {
		LoadData( AssetBundleName, true);
	}

    public StageData
    getStage(StageLevelInfo _info) {
        if( null == _info ) {
            return null;
        }
        StageLevelInfo wanted = _info.Copy();

        // The first match in Elements.Values enumeration order is returned; records with a null
        // _levelInfo are skipped, and null is returned when nothing matches.
        foreach( StageData data in Elements.Values ) {
            if ( null == data._levelInfo )
                continue;

            StageLevelInfo levelInfo = data._levelInfo;

            if ( levelInfo._type != wanted._type ) continue;     // type 이 다를시 잘못된 스테이지 요구
            if ( levelInfo._difficulty != wanted._difficulty ) continue; // 난이도가 다를시 잘못된 스테이지 요구
            if ( levelInfo._level != wanted._level ) continue;   // 레벨이 다를시 잘못된 스테이지 요구

            return data;
       }

        return null;
    }
}
