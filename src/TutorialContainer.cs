/*
 * Holds the tutorial table as a lazily created singleton ScriptableObject. The first Instance
 * access creates it and calls Load, which passes the Xmls/TutorialData resource path and "step" to
 * the base LoadData.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml.Serialization;

using System.Linq;

public class TutorialContainer : ExcelBaseContainer<int, TutorialElement>
{

	private static TutorialContainer instance;
	public static TutorialContainer Instance
	{
		get
		{
			if( null == instance)
			{
				instance = ScriptableObject.CreateInstance("TutorialContainer") as TutorialContainer;
				instance.Load();
			}
			
			return instance;
		}
		
	}



	private static string localPath = Application.dataPath + "/Resources/Xmls";
	private static string fileName = "TutorialData.xml";


	private static string applicationPath = "Xmls/TutorialData";



	public override void Load ()
	{
		LoadData (applicationPath, "step");
	}

	public List<TutorialElement> GetList()
	{
		// ToList builds a new list on every call, so callers can change it without touching
		// Elements.
		return Elements.Values.ToList ();
	}
}
