/*
 * Builds artifact record copies and localized, formatted bonus descriptions from two lookup
 * containers. The lazy Instance creates the ScriptableObject and calls Load, which reads the
 * Instance of the base-info container and of the active-info container and calls Check on each
 * before any lookup. getDescription clears a shared StringBuilder and then calls checkDesciption
 * for each of six type/value pairs. For each pair, checkDesciption picks a localized format string
 * and counts its "{" characters to size an argument array. It fills that array from
 * checkBaseInfoValues, which yields either the plain value or fields of an active-info record, and
 * appends the formatted line. Because the builder is an instance field, only one description can
 * be built at a time on this object.
 */
using System.Collections.Generic;
using System.Text;

public class ArtifactContainer : UnityEngine.ScriptableObject
{
	private static ArtifactContainer instance = null;
		
	/// <summary>
	/// The first read creates the object by type name and loads it; later reads return that same
	/// object.
	/// </summary>
	public static ArtifactContainer Instance {
		get {
			if(null == instance)
			{	
				instance = UnityEngine.ScriptableObject.CreateInstance("ArtifactContainer") as ArtifactContainer;
				instance.Load();
			}
			return instance;
		}
	}

	public void Check()
	{
	}

	public void Load()
	{
		ArtifactBaseInfoContainer.Instance.Check();
		ArtifactActiveInfoContainer.Instance.Check();		
	}
	
	/// <summary>
	/// Returns null for an unknown id; otherwise returns a new ArtifactBaseInfo constructed from
	/// the stored record rather than the stored reference itself.
	/// </summary>
	public ArtifactBaseInfo get(int id)
	{
		ArtifactBaseInfo baseInfo = ArtifactBaseInfoContainer.Instance.get(id);
		
		if(baseInfo == null) return null;
		
		return new ArtifactBaseInfo(baseInfo);
	}
	
	/// <summary>
	/// Fills getValues, in order, with the numbers a bonus type's format string expects. For plain
	/// stat types, the value itself is the single entry. For the Create* types, the value is an
	/// active-info id, and fields of that record are added instead. Example: CreateShield with
	/// value 7 looks up active id 7 and yields [createTime, maintainTime, param1]. An unknown id,
	/// or a type not listed here such as none, leaves the list empty.
	/// </summary>
	public void checkBaseInfoValues(out List<float> getValues, ArtifactBonusType type, float value)
	{
		getValues = new List<float>();
		
		switch(type)
		{
			case ArtifactBonusType.Character_Damage:
			case ArtifactBonusType.Weapon_Damage:
			case ArtifactBonusType.Burst_Damage: 
			case ArtifactBonusType.HpBonus:
			case ArtifactBonusType.burstBonus:
			case ArtifactBonusType.GoldBonus:
			case ArtifactBonusType.ScoreBonus:
			case ArtifactBonusType.SoulAndGold:
			case ArtifactBonusType.ComoboChance:
			case ArtifactBonusType.Weapon_PvE_Boss_Damage:
			case ArtifactBonusType.Character_PvE_Boss_Damage:
			case ArtifactBonusType.UnbreakableTimeBonus:
			case ArtifactBonusType.ExpBonus:
			getValues.Add(value);
			break;
		
			case ArtifactBonusType.CreateHp: 
			{
				// The cast truncates, so a value of 7.9 looks up id 7.
				ArtifactActiveInfo activeInfo = ArtifactActiveInfoContainer.Instance.get((int)value);
				
				if(activeInfo == null) return;
				
				getValues.Add(activeInfo.createTime);
				getValues.Add(activeInfo.param1);
			} break;
			
			case ArtifactBonusType.CreateShield: {

				ArtifactActiveInfo activeInfo = ArtifactActiveInfoContainer.Instance.get((int)value);
				
				if(activeInfo == null) return;
				
				getValues.Add(activeInfo.createTime);
				getValues.Add(activeInfo.maintainTime);
				getValues.Add(activeInfo.param1);
			} break;
			
			case ArtifactBonusType.CreateAtk: {
				ArtifactActiveInfo activeInfo = ArtifactActiveInfoContainer.Instance.get((int)value);
				
				if(activeInfo == null) return ;

				getValues.Add(activeInfo.createTime);
				getValues.Add(activeInfo.maintainTime);
				getValues.Add(activeInfo.param1);
			} break;
			
			case ArtifactBonusType.CreateBurst: {
				ArtifactActiveInfo activeInfo = ArtifactActiveInfoContainer.Instance.get((int)value);
				
				if(activeInfo == null) return ;
			} break;
						
			// param1 and param2 feed the first two placeholders. For the two character bonus
			// types, checkSpecificDescriptionArg later replaces param1 with a character name.
			case ArtifactBonusType.CreateRevive:
			case ArtifactBonusType.CreateCharacScoreBonus:
			case ArtifactBonusType.CreateCharacGoldBonus:
			case ArtifactBonusType.CreateRemoveBonus: {
				ArtifactActiveInfo activeInfo = ArtifactActiveInfoContainer.Instance.get((int)value);
				
				if(activeInfo == null) return;
				
				getValues.Add(activeInfo.param1);
				getValues.Add(activeInfo.param2);
				
			} break;
			
			case ArtifactBonusType.CreateBurstBonus: {
				ArtifactActiveInfo activeInfo = ArtifactActiveInfoContainer.Instance.get((int)value);
				
				if(activeInfo == null) return;
				
				getValues.Add(activeInfo.param1);
			} break;
		}
	}

	/// <summary>
	/// Maps a bonus type to its localized format string; types not listed fall through to
	/// string.Empty.
	/// </summary>
	private string getTypeDescription(ArtifactBonusType type)
	{	
		switch(type)
		{
			case ArtifactBonusType.Weapon_Damage: 
			return Localization.Get(LocalizationTag.ARTIFACT_ATKDAMAGE_WEAPON);
			case ArtifactBonusType.Character_Damage: 
			return Localization.Get(LocalizationTag.ARTIFACT_ATKDAMAGE_CHARACTER); 
			case ArtifactBonusType.Burst_Damage : 
			return Localization.Get(LocalizationTag.ARTIFACT_ATKDAMAGE_BURST); 
			case ArtifactBonusType.burstBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_BURST_COST);
			case ArtifactBonusType.HpBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_HP_BONUS); 
			case ArtifactBonusType.GoldBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_GOLD_BONUS);
			case ArtifactBonusType.ExpBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_EXP_BONUS);
			case ArtifactBonusType.ScoreBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_SCORE_BONUS);
			case ArtifactBonusType.CreateHp : 
			return Localization.Get(LocalizationTag.ARTIFACT_DESCRIPTION_0);
			
			case ArtifactBonusType.CreateShield :
			return Localization.Get(LocalizationTag.ARTIFACT_DESCRIPTION_1);
			
			case ArtifactBonusType.CreateAtk : 
			return Localization.Get(LocalizationTag.ARTIFACT_DESCRIPTION_2);
			
			case ArtifactBonusType.CreateBurst : 
			return Localization.Get(LocalizationTag.ARTIFACT_RESERVED);
			
			case ArtifactBonusType.CreateRevive : 
			return Localization.Get(LocalizationTag.ARTIFACT_DESCRIPTION_3);
			
			case ArtifactBonusType.Weapon_PvE_Boss_Damage : 
			return Localization.Get(LocalizationTag.ARTIFACT_DESCRIPTION_4);
			
			case ArtifactBonusType.Character_PvE_Boss_Damage : 
			return Localization.Get(LocalizationTag.ARTIFACT_DESCRIPTION_5);
			
			case ArtifactBonusType.UnbreakableTimeBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_DESCRIPTION_11);
			
			case ArtifactBonusType.SoulAndGold : 
			return Localization.Get(LocalizationTag.ARTIFACT_SOUL_AND_GOLD);
			
			case ArtifactBonusType.ComoboChance : 
			return Localization.Get(LocalizationTag.ARTIFACT_COMBO_CHANCE);
			
			case ArtifactBonusType.CreateCharacScoreBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_CHARACTER_SCOREBONUS);
						
			case ArtifactBonusType.CreateCharacGoldBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_CHARACTER_GOLDBONUS);

			case ArtifactBonusType.CreateRemoveBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_REMOVE_BONUS);

			case ArtifactBonusType.CreateBurstBonus : 
			return Localization.Get(LocalizationTag.ARTIFACT_BURST_COST);

		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Appends the three main bonuses, then, when setWeaponId is nonzero, two blank lines and the
	/// set-option heading, then the three set bonuses. The set bonuses are appended whenever their
	/// types are not none, whatever setWeaponId is. An unknown id returns an empty string.
	/// </summary>
	public string getDescription(int id, bool showChange = false)
	{
		// The builder must be emptied first, because checkDesciption appends to it and uses its
		// length to decide whether a line break is needed.
		_getDescriptionSb.Remove(0, _getDescriptionSb.Length);
		
		ArtifactBaseInfo baseInfo = Instance.get(id);
		
		if(baseInfo == null)
		{
			return _getDescriptionSb.ToString();
		}
		
		checkDesciption(baseInfo.type1, baseInfo.value1);
		checkDesciption(baseInfo.type2, baseInfo.value2);
		checkDesciption(baseInfo.type3, baseInfo.value3);
		
		if(baseInfo.setWeaponId != 0)
		{
			_getDescriptionSb.AppendLine();
			_getDescriptionSb.AppendLine();

			_getDescriptionSb.Append(Localization.Get(LocalizationTag.ARTIFACT_SET_OPTION));
			_getDescriptionSb.AppendLine();
		}
		
		checkDesciption(baseInfo.setType1, baseInfo.setValue1);
		checkDesciption(baseInfo.setType2, baseInfo.setValue2);
		checkDesciption(baseInfo.setType3, baseInfo.setValue3);

		return _getDescriptionSb.ToString();
	}
	
	/// <summary>
	/// Same pattern as get: returns null for an unknown activeId, otherwise a new
	/// ArtifactActiveInfo constructed from the stored record.
	/// </summary>
	public ArtifactActiveInfo getActiveInfo(int activeId)
	{
		ArtifactActiveInfo activeInfo = ArtifactActiveInfoContainer.Instance.get(activeId);
		
		if(activeInfo == null) return null;
		
		return new ArtifactActiveInfo(activeInfo);
	}

	/// <summary>
	/// Shared by getDescription and checkDesciption and reused across calls, so calls must not
	/// overlap.
	/// </summary>
	private StringBuilder _getDescriptionSb = new StringBuilder();

	/// <summary>
	/// A type of none returns before anything is appended, so it adds neither text nor a line
	/// break.
	/// </summary>
	private void checkDesciption(ArtifactBonusType type, float value)
	{
		if(type == ArtifactBonusType.none) return;
		
		List<float> getValues;
		
		string desc = Instance.getTypeDescription(type);
		
		// Sizes the argument array by counting "{" in the format. Example: "{0} ... {1}" gives 2.
		// Note that an escaped "{{" counts as two.
		int keyCount = new System.Text.RegularExpressions.Regex(System.Text.RegularExpressions.Regex.Escape("{")).Matches(desc).Count ;
			
		string[] args = new string[keyCount];

		checkBaseInfoValues(out getValues, type, value);
		
		// getValues must not have more entries than the format has "{" characters, or writing
		// args[i] goes out of range. Any args left unfilled stay null, and AppendFormat prints
		// them as nothing.
		for(var i=0;i<getValues.Count;i++)
		{
			if(checkSpecificDescriptionArg(i, type, getValues[i], out args[i]))
			{
				continue;
			}
			
			// Uses the current culture, so 1.5 prints as "1.5" or "1,5" depending on the device
			// locale.
			args[i] = getValues[i].ToString();
		}
			
		// Every bonus after the first starts on a new line.
		if(_getDescriptionSb.Length > 0)
		{
			_getDescriptionSb.AppendLine();
		}
		
		_getDescriptionSb.AppendFormat(desc, args);
	}

	/// <summary>
	/// Returns true when outValue should replace the number for argument idx. Only argument 0 of
	/// the two character bonus types is handled: the value is cast to a character id and replaced
	/// with that character's localized name. If no such character exists, it returns false and the
	/// caller prints the number.
	/// </summary>
	private bool checkSpecificDescriptionArg(int idx, ArtifactBonusType type, float value, out string outValue)
	{
		outValue = string.Empty;
		
		switch(idx)
		{
		case 0:
			switch(type)
			{			
			
				case ArtifactBonusType.CreateCharacScoreBonus:
				case ArtifactBonusType.CreateCharacGoldBonus:
					{
						CharacterInformation charInfo = CharacterXml.getCharacter((int)value);
						
						if(charInfo != null)
						{
							outValue = Localization.Get(charInfo.name);
							
							return true;
						}
					}
					
					break;
					
				default:
					
				break;
			}
		break;
		}
		
		return false;
	}
}
