/*
 * Collects the game's fixed tuning numbers as static fields and defines ArtifactActiveInfo
 * records. ArtifactActiveInfoContainer loads these records from the ArtifactActiveInfoData
 * resource into a lazily created singleton looked up by activeId.
 */
using UnityEngine;

public class Constants {
	public static readonly int METER_WIEGHT = 10;
	public static readonly int STAGE_MAX_COUNT = 5;

	public static readonly int[] REWARD_SOCIAL_POINT_CONTINUE_GAME = { 10, 5 };
	public static readonly int[,] PRICEINFOS_CONTIUNE_GAME = { { 1, 500 }, { 2, 5 } };

	public static readonly int[] MULTIPLIER_STAGE_NORMAL = { 1, 2, 3 };
	public static readonly int[] COUNT_AP_STAGE_SPECIAL = { 2, 3, 4 };
	
	/// <summary>
	/// These match the three option slots and three set-option slots of ArtifactBaseInfo.
	/// </summary>
	public static readonly int ARTIFACT_OPTION_COUNT = 3;
	public static readonly int ARTIFACT_SETOPTION_COUNT = 3;

	public static readonly int STAGELEVEL_IOS_SPECIALSTAGE_MAX = 2;

	/// <summary>
	/// Holds three entries, one per artifact slot, matching ARTIFACT_SLOT_COUNT and the three rows
	/// of PRICEINFOS_BUY_ARTIFACTSLOT, so changing the slot count means keeping all three the same
	/// length.
	/// </summary>
	public static readonly int[] USERLEVEL_USE_ARTIFACTSLOT = {0, 10, 20};
	public static readonly int[,] PRICEINFOS_BUY_ARTIFACTSLOT = { {1, 0}, {1, 50000}, {2, 10} };

	public static readonly int TIME_SECOND_AP_CHARGE = 600; 

	public static readonly int COUNT_AP_MAX = 10;

	public static readonly int PRICE_CASH_ADDINVENSLOT = 5;

	public static readonly int COUNT_ADDINVENSLOT = 5;
	public static readonly int COUNT_INVENSLOT_MAX = 255;

	public static readonly int WEAPON_SLOT_COUNT = 2;
	public static readonly int ARTIFACT_SLOT_COUNT = 3;

	public static readonly int INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM = 601;

	public static readonly float WEIGHT_LOBBYITEM_RANDOM_ATKBONUS = 0.2f;
	public static readonly float WEIGHT_LOBBYITEM_RANDOM_HPBONUS = 0.2f;
	public static readonly float WEIGHT_LOBBYITEM_RANDOM_GOLDBONUS = 1.2f;
	public static readonly float WEIGHT_LOBBYITEM_RANDOM_SCOREBONUS = 1.2f;

	public static readonly int USERLEVEL_MAX = 30;
	public static readonly int COUNT_AD_MAX = 20;
	
	#region Character

	/// <summary>
	/// This is the only field not marked readonly: both the array reference and its seven entries
	/// can be replaced at run time.
	/// </summary>
	public static float[] characterAbilityArray = new float[] {0, 0, 0, 0.1f, 0.5f, 2f, 1f};
	#endregion
}

[System.Serializable]
public class ArtifactActiveInfo
{
	public int activeId {get;set;}
	
	public ArtifactBonusType type;
	public float createTime;
	public float maintainTime;
	public float param1;
	public float param2;
	public float param3;

	public ArtifactActiveInfo()
	{
	}

	/// <summary>
	/// Copies field by field, so new fields must be added here too.
	/// </summary>
	public ArtifactActiveInfo(ArtifactActiveInfo data)
	{
		activeId = data.activeId;
		type = data.type;
		createTime = data.createTime;
		maintainTime = data.maintainTime;
		param1 = data.param1;
		param2 = data.param2;
		param3 = data.param3;
	}
}

public class ArtifactActiveInfoContainer : ExcelBaseContainer<int, ArtifactActiveInfo>
{
	private static ArtifactActiveInfoContainer instance = null;

	/// <summary>
	/// The container is built as a ScriptableObject and loaded on first access, and later calls
	/// return the same object.
	/// </summary>
	public static ArtifactActiveInfoContainer Instance
	{
		get
		{
			if (null == instance)
			{
				instance = UnityEngine.ScriptableObject.CreateInstance("ArtifactActiveInfoContainer") as ArtifactActiveInfoContainer;
				instance.Load();	
			}
			return instance;
		}
	}
	
	private static string localPath = Application.dataPath + "/Resources/Xmls/";
	private static string fileName = "ArtifactActiveInfoData.xml";
	private static string applicationPath = "Xmls/ArtifactActiveInfoData";
	
	public override void Load()
	{
		LoadData(applicationPath, "activeId");
	}
	
	/// <summary>
	/// Unlike ArtifactBaseInfoContainer.get, this ignores TryGetValue's result and returns whatever
	/// it wrote into info.
	/// </summary>
	public ArtifactActiveInfo get( int activeId )
	{
		ArtifactActiveInfo info = null;
		Elements.TryGetValue(activeId, out info);
		return info;
	}
}
