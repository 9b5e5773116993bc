/*
 * Holds the fixed asset names used to find managed prefabs. Some entries are composite format
 * strings with a zero-padded two-digit index. The lookup methods map a kindOfCharacter id to its
 * bullet, prefab or burst name, and return an empty string for any id outside the six listed.
 * getCardImageName builds a card image name and folds some grades into others.
 */
using UnityEngine;

public static class ManagedAssetNames
{
	//======================================================
	// MonoBehaviour Prefab
	//======================================================
	public static readonly string BG = "BG_Stage{0:D2}";
	/// <summary>
	/// {0:D2} pads to at least two digits: formatting BG with 3 gives "BG_Stage03", and 123 gives
	/// "BG_Stage123".
	/// </summary>
	public static readonly string BGCloud = "BG_Cloud{0:D2}";
	public static readonly string BGSpecial = "BG_Special_Stage{0:D2}";

	/// <summary>
	/// Names without a placeholder are used as-is, with no formatting step.
	/// </summary>
	public static readonly string BulletAlarm = "BulletAlarm";
	public static readonly string BulletReflectLine = "BulletReflectLine";
	
	// for monsterWeapon
	public static readonly string monsterBullet = "r_SharedBullet";
	public static readonly string monsterBeam = "BeamBullet";
	
	// for npcMuzzle
	public static readonly string monsterMuzzle = "npcMuzzle";
	
	//======================================================
	// ETC Prefab
	//======================================================
	public static readonly string BuffEffect = "BuffEffect";
	/// <summary>
	/// These are plain prefab names.
	/// </summary>
	public static readonly string BurstSoul = "BurstSoul";
	public static readonly string SuperBurstUnit = "SuperBurstUnit";
	public static readonly string SuperBurstExplosion = "SuperBurstUnitExplosion";
	public static readonly string CharacterBulletBurst = "CharacterBulletBurst";
	
	public static readonly string SoulItem = "SoulItem";
	public static readonly string BuffItem = "BuffItem";
	
	public static readonly string CharacterExplosion = "CharacterExplosion";
	public static readonly string CharacterMuzzle = "CharacterMuzzle";
	
	public static readonly string NpcExplosion = "NpcExplosion";
	
	//======================================================
	// CharacterSpecial Prefab
	//======================================================
	public static readonly string marionetteBurstUnit = "MarionetteBurstUnit";
	public static readonly string MarionetteBurstExplosion = "MarionetteBurstUnitExplosion";
	public static readonly string MarionetteMainBullet = "Marionet_bullet_base";
	public static readonly string MarionetteSubBullet = "Marionet_bullet_sub";

	//======================================================
	public static readonly string NurseMainBullet = "Runa_bullet_03";
	public static readonly string NurseSubBullet = "Runa_bullet_02";

	//======================================================
	// MonoBehaviour Prefab in enum kindOfCharacter
	//======================================================
	
	public static string getCharacterBulletName( int id )
	{
		// The int is cast without checking, so an undefined id falls to default and returns an
		// empty string, which callers must handle.
		switch( (kindOfCharacter)id )
		{
		case kindOfCharacter.Alonso : return "AlonsoBullet";
		case kindOfCharacter.Princess : return "PrincessBullet";
		case kindOfCharacter.Marionette : return "MarionetteBullet";
		case kindOfCharacter.Ninja : return "NinjaBullet";
		case kindOfCharacter.Robot : return "RobotBullet";
		case kindOfCharacter.Nurse : return "NurseBullet";
		default : return string.Empty;
		}
	}
	
	/// <summary>
	/// An unknown id returns an empty string here as well.
	/// </summary>
	public static string getCharacterPrefabName( int id )
	{
		switch( (kindOfCharacter)id )
		{
		case kindOfCharacter.Alonso : return "Character_Alonso";
		case kindOfCharacter.Princess : return "Character_Princess";
		case kindOfCharacter.Marionette : return "Character_Marionette";
		case kindOfCharacter.Ninja : return "Character_Ninja";
		case kindOfCharacter.Robot : return "Character_Robot";
		case kindOfCharacter.Nurse : return "Character_Nurse";
		default : return string.Empty;
		}
	}

	/// <summary>
	/// This follows the same id-to-name rule, with the same empty result for unknown ids.
	/// </summary>
	public static string getCharacterBurstName( int id )
	{
		switch( (kindOfCharacter)id )
		{
		case kindOfCharacter.Alonso : return "AlonsoBurst";
		case kindOfCharacter.Princess : return "PrincessBurst";
		case kindOfCharacter.Marionette : return "MarionetteBurst";
		case kindOfCharacter.Ninja : return "NinjaBurst";
		case kindOfCharacter.Robot : return "RobotBurst";
		case kindOfCharacter.Nurse : return "NurseBurst";
		default : return string.Empty;
		}
	}
	
	public static string getCardImageName( int id , int grade )
	{
		// Grade 4 becomes 3 and grade 2 becomes 1; all other grades pass through. Id 7 with grade
		// 4 gives "7_weapon_card_3", and grade 5 gives "7_weapon_card_5".
		int changeGrade = grade;
		
		switch( changeGrade )
		{
		case 4 : changeGrade = 3; break;
		case 2 : changeGrade = 1; break;
		}
		
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		
		builder.AppendFormat( "{0}_weapon_card_{1}" , id , changeGrade );
		
		return builder.ToString();
	}
}
