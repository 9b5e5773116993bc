/*
 * Builds a table of quest steps grouped by quest id and serves lookups from it. The table is
 * loaded from an XML text resource the first time Instance is read. Load passes the resource path
 * to LoadDataStepTable, which gets a reader from Load_Application and deserializes an array of
 * QuestStepElement. It groups the entries by id into _StepTable, then sorts each group by step and
 * logs any gaps. GetQuestStepElement and GetQuestMaxValueInSteps read that shared dictionary and
 * depend on it having been filled by this load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Text;
using System.IO;

public class QuestContainer : ScriptableObject {
	static string localPath = Application.dataPath + "/Resources/Xmls/";
	static string stepTableFileName = "Common/QuestStepTable.xml";
	static string applicationPathStepTable = "Xmls/Common/QuestStepTable";

	static QuestContainer instance = null;
	/// <summary>
	/// Creates the single container by type name and loads it on first access; later reads return
	/// the same object without reloading.
	/// </summary>
	public static QuestContainer Instance {
		get {
			if( null == instance ) {
				instance = ScriptableObject.CreateInstance( "QuestContainer" ) as QuestContainer;
				instance.Load();
			}
			return instance;
		}
	}


	/// <summary>
	/// Maps a quest id to its steps, sorted ascending by _step after loading; negative ids never
	/// appear, and a step number appears at most once per id.
	/// </summary>
	public Dictionary< int, List<QuestStepElement>> _StepTable;

	void
	Load() {
		string loadPathStepTable = null;

		loadPathStepTable = applicationPathStepTable;

		LoadDataStepTable(loadPathStepTable, ref _StepTable);
	}

	void
	LoadDataStepTable( string loadPath, ref Dictionary<int, List<QuestStepElement>> Elements) {
		if( null == Elements) {
			Elements = new Dictionary<int, List<QuestStepElement>>();
		}

		Elements.Clear();

		// A missing resource yields a null reader, which leaves the table empty but not null and
		// skips the sort pass below.
		XmlTextReader xmlReader = Load_Application(loadPath);
		using( xmlReader) {
			if( null == xmlReader) {
				return;
			}
			else {
				XmlSerializer serializer = new XmlSerializer( typeof(QuestStepElement[]));

				QuestStepElement[] elementsArray = serializer.Deserialize(xmlReader) as QuestStepElement[];
				if( null == elementsArray) {
					return;
				}

				foreach( QuestStepElement entry in elementsArray) {
					// The id is read by reflection, including non-public properties, and must hold
					// an int for the cast below; entries with a negative id are dropped.
					PropertyInfo idPropertyInfo = entry.GetType().GetProperty("id", (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic));
					if( null == idPropertyInfo) {
						break;
					}
					int id = (int)idPropertyInfo.GetValue(entry, null);
					if( 0 > id) {
						continue;
					}
					else {	// 아이디가 0 이상인 경우
						List<QuestStepElement> list = null;
						bool isFind = Elements.TryGetValue( id, out list);
						if( isFind) {
							// Within one id the first entry for a step is kept; a later entry with
							// the same _step is logged and discarded, and Recorder is not told
							// about it.
							QuestStepElement step = list.Find( x => x._step == entry._step);
							if( step == null) {
								list.Add( entry );

								// Every accepted entry, whether it joins an existing id or starts
								// a new one, is passed to Recorder.In.CheckQuestType when
								// Recorder.In exists.
								if( Recorder.In != null)
									Recorder.In.CheckQuestType (entry);
							}
							else {	// 이미 들어가 있는 퀘스트 스텝이면 메시지 작성..
								StringBuilder strAppendSentence = new StringBuilder();
								strAppendSentence.AppendFormat( "QuestStepTable Duplicate Step - ID: {0}, Step: {1}", id, entry._step);
								Debug.Log( strAppendSentence.ToString());
								continue;
							}
						}
						else
						{
							List<QuestStepElement> newList = new List<QuestStepElement>();
							newList.Add( entry );
							Elements.Add( id, newList);
							if( Recorder.In != null)
								Recorder.In.CheckQuestType( entry);
						}
					}
				}
			}
		}

		// 정렬
		foreach( var pair in Elements) {
			// Sorting by _step ascending means list index i holds step i+1 when the steps are
			// complete.
			pair.Value.Sort( delegate(QuestStepElement a,QuestStepElement b)
			{
				if( a._step > b._step)
					return 1;
				else if( a._step < b._step)
					return -1;
				else
					return 0;
			});

			// Steps must run 1, 2, 3 and so on with no gap, and only the first gap is logged. For
			// example, steps 1, 2, 4 put 4 at index 2 where 3 is expected, so "No Step - ID: id,
			// Step: 3" is logged and the check stops.
			for( int i = 0; i < pair.Value.Count; i++) {
				if( pair.Value[i]._step != i+1) {
					StringBuilder strAppendSentence = new StringBuilder();
					strAppendSentence.AppendFormat( "QuestStepTable No Step - ID: {0}, Step: {1}", pair.Key, i+1);
					Debug.Log( strAppendSentence.ToString());
					break;
				}
			} 
		}
	}

	XmlTextReader 
	Load_Application( string loadpath) {
		// Resources.Load takes a path relative to a Resources folder with no extension; the
		// asset's text is wrapped in a StringReader for the XML reader.
		TextAsset textAsset = Resources.Load(loadpath) as TextAsset;
		if( null == textAsset) return null;
		return new XmlTextReader ( new StringReader( textAsset.ToString ()) );
	}

	FileStream
	Load_WindowsEditor( string loadpath) {
		if( !File.Exists( loadpath))
			return null;

		return new FileStream( loadpath, FileMode.Open );
	}



	public void
	Check() {
	}

	public QuestStepElement
	GetQuestStepElement( int id, int step) {
		List<QuestStepElement> list = null;
		if( _StepTable.TryGetValue( id, out list))
		{
			if( list != null) {
				return list.Find( x => x._step == step);
			}
		}
		return null;
	}

	public int
	GetQuestMaxValueInSteps( int id) {
		List<QuestStepElement> list = null;
		if( _StepTable.TryGetValue( id, out list))
		{
			if( list != null && list.Count > 0) {
				return list[list.Count-1]._value;
			}
		}
		return 0;
	}
}
