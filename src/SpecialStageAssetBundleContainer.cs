/*
 * Maps a special stage, identified by stage type and level, to the asset bundle names listed for
 * it. Load builds the map from an array of speicalStageAssetBundleElement deserialized from the
 * reader that Load_AssetBundle returns. Rows that share a type and level are merged into one list
 * of names in file order. getData answers lookups by type and level.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

// 스페셜 스테이지는 플레이중 과도한 메모리 소비를 줄이기 위해 데이터가 스테이지 중간중간에 AssetBundle이 지정돼서 로드 및 언로드 되게 한다.
// 이럴 경우 테이블의 관리가 굉장히 쉽지 않으므로 그 부분을 용이하게 하기 위해..
public struct specialStageAssetBundleKey {
    public StageType type;
    public int level;

    /// <summary>
    /// As a struct dictionary key it compares type and level by value, so a freshly built key finds
    /// the entry stored under an equal one.
    /// </summary>
    public specialStageAssetBundleKey(StageType _type, int _level)
    {
        type = _type;
        level = _level;
    }

}
public class speicalStageAssetBundleElement {
    public StageType type;
    public int level;
    public string loadAssetBundleName;

    public specialStageAssetBundleKey
    makeKey() {
        return new specialStageAssetBundleKey(type, level);
    }
}

public class SpecialStageAssetBundleContainer : ExcelBaseContainer<specialStageAssetBundleKey, List<string>>
{
    static string localPath = Application.dataPath + "/AssetDatas/Xmls/Managed/";
    static string fileName = "SpecialStageAssetBundle.xml";

    static string AssetBundleName = "SpecialStageAssetBundle";
    static string applicationPath = "Xmls/SpecialStageAssetBundle";

    static SpecialStageAssetBundleContainer instance = null;
    public static SpecialStageAssetBundleContainer Instance {
        get {
            if( null == instance ) {
                instance = ScriptableObject.CreateInstance( "SpecialStageAssetBundleContainer" ) as SpecialStageAssetBundleContainer;
                instance.Load();
            }
            return instance;
        }
    }

    public override void
    Load () {

        LoadSpecialStageAssetBundle(applicationPath);

    }

    protected void
    LoadSpecialStageAssetBundle( string loadPath ) {
        if( null == Elements ) {
            Elements = new Dictionary<specialStageAssetBundleKey, List<string>>();
        }

        // Emptying first means a reload replaces the previous entries.
        Elements.Clear();

        XmlTextReader xmlReader = Load_AssetBundle(AssetBundleName);
        using( xmlReader) {
			if( null == xmlReader) {
				return;
			}
			else {
                XmlSerializer serializer = new XmlSerializer( typeof(speicalStageAssetBundleElement[]));
				speicalStageAssetBundleElement[] elementsArray = serializer.Deserialize( xmlReader ) as speicalStageAssetBundleElement[];
				if( null == elementsArray) {
					return;
				}

                for( int i = 0; i < elementsArray.Length; ++i) {

                    speicalStageAssetBundleElement entry = elementsArray[i];

                    List<string> list = null;

                    // For example, rows (A, 3, "x") and (A, 3, "y") give one key with the list
                    // ["x", "y"]; a name repeated under the same key is kept twice.
                    if( Elements.TryGetValue( entry.makeKey(), out list) ) {

                        list.Add( entry.loadAssetBundleName );
                    }
                    else {
                        list = new List<string> ();
                        list.Add( entry.loadAssetBundleName );
                        Elements.Add (entry.makeKey (), list);
                    }
                }
			}
		}
    }


    /// <summary>
    /// Returns the stored list itself rather than a copy, so changes a caller makes alter the
    /// table; returns null when no row matched.
    /// </summary>
    public List<string>
    getData(StageType type, int level) {

        List<string> bundleNames = null;
        if( Elements.TryGetValue(new specialStageAssetBundleKey(type, level), out bundleNames) ) {
            return bundleNames;
        }
        return null;
    }
}
