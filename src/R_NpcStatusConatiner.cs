/*
 * Looks up NPC status rows by NPC name together with the stage they appear in, so the same NPC can
 * have different values per stage type, difficulty and level. Load deserializes an array of
 * R_NpcStatusElement from the reader that Load_AssetBundle returns and keys each row by its
 * makeKey result. Callers set the current stage with setNextStage and then query by name with
 * getData. Both methods share the tempKey field, so a lookup made before setNextStage uses the
 * default (zero) stage fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// As a struct used for dictionary keys it compares all four fields by value, so a lookup matches
/// only when name, type, difficulty and level are all equal.
/// </summary>
public struct R_NpcStatusKey
{
    public string name;
    public StageType _stageType;
    public StageDifficulty _stageDifficulty;
    public int _stageLevel;

    public R_NpcStatusKey(string name, StageLevelInfo _info)
    {
        this.name = name;

        this._stageType = _info._type;
        this._stageDifficulty = _info._difficulty;
        this._stageLevel = _info._level;
    }

    public R_NpcStatusKey(string name, StageType type, StageDifficulty difficulty, int level)
    {
        this.name = name;

        this._stageType = type;
        this._stageDifficulty = difficulty;
        this._stageLevel = level;
    }
}

// NpcStatusContainer를 대체할 Container
public class R_NpcStatusContainer : ExcelBaseContainer<R_NpcStatusKey, R_NpcStatusElement>
{
    static string localPath = Application.dataPath + "/AssetDatas/Xmls/Managed/";
    static string fileName = "R_NpcStatusData.xml";

    static string AssetBundleName = "R_NpcStatusData";
    static string applicationPath = "Xmls/R_NpcStatusData";

    static R_NpcStatusContainer instance = null;
    public static R_NpcStatusContainer Instance {
        get {
            if( null == instance ) {
                instance = ScriptableObject.CreateInstance( "R_NpcStatusContainer" ) as R_NpcStatusContainer;
                instance.Load();
            }
            return instance;
        }
    }

    /// <summary>
    /// Holds the current stage between setNextStage and getData; only its name changes from one
    /// lookup to the next.
    /// </summary>
    R_NpcStatusKey tempKey;
    

    public override void
    Load () {

        LoadNpcStatus(applicationPath);

    }

    protected void
    LoadNpcStatus( string loadPath ) {
        if( null == Elements ) {
            Elements = new Dictionary<R_NpcStatusKey, R_NpcStatusElement>();
        }

        // Emptying first means a reload replaces the previous rows.
        Elements.Clear();

        XmlTextReader XmlReader = Load_AssetBundle(AssetBundleName);
        using( XmlReader) {
			if( null == XmlReader) {
				return;
			}
			else {
                XmlSerializer Serializer = new XmlSerializer( typeof(R_NpcStatusElement[]));
				R_NpcStatusElement[] elementsArray = Serializer.Deserialize( XmlReader ) as R_NpcStatusElement[];
				if( null == elementsArray ) {
					return;
				}

                // R_NpcStatusKey에 스테이지 정보가 들어 있어서 스테이지가 바뀌면 같은 이름의 몬스터라도 다른 값이 나오는 형식.
                foreach( R_NpcStatusElement entry in elementsArray) {
                    // Dictionary.Add throws ArgumentException when two rows produce the same key,
                    // so each combination of name, stage type, difficulty and level must appear
                    // only once in the data.
                    Elements.Add( entry.makeKey(), entry );
                }
			}
		}
    }

    public void
    setNextStage(StageLevelInfo info) {
        tempKey._stageType = info._type;
        tempKey._stageDifficulty = info._difficulty;
        tempKey._stageLevel = info._level;
    }

    /// <summary>
    /// Returns null when no row matches the name under the stage last set by setNextStage.
    /// </summary>
    public R_NpcStatusElement
    getData(string findName) {
        getCheckError(true);

        tempKey.name = findName;
        R_NpcStatusElement element = null;
        bool isFind = Elements.TryGetValue(tempKey, out element);
        if( !isFind ) {
            return null;
        }

        return element;
    }
}
