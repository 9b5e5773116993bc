/*
 * Static facade that routes effect requests to four effect components on the manager's GameObject.
 * The first OnEnable finds the manager in the scene and caches those components. Every static call
 * goes through that instance, so it works only after an enabled EffectManager exists.
 */
using UnityEngine;

public class EffectManager : MonoBehaviour {

	static EffectManager instance;

	Effect_CharacterMuzzle characterMuzzleMgr;
	Effect_NpcMuzzle npcMuzzleMgr;
	Effect_Explosion explosionMgr;
	Effect_ExplosionChip explosionChipMgr;

	/// <summary>
	/// Only the first enable assigns the instance, and init runs on the object that
	/// FindObjectOfType returns.
	/// </summary>
	void OnEnable(){
		if(instance == null){
			instance = FindObjectOfType(typeof(EffectManager)) as EffectManager;
			instance.init ();
		}
	}

	/// <summary>
	/// Each lookup runs only while its field is null, so calling init again keeps components that
	/// were already cached.
	/// </summary>
	void init(){
		if(characterMuzzleMgr == null){
			characterMuzzleMgr = GetComponent<Effect_CharacterMuzzle>();
		}
		if(npcMuzzleMgr == null){
			npcMuzzleMgr = GetComponent<Effect_NpcMuzzle>();
		}
		if(explosionMgr == null)
		{
			explosionMgr = GetComponent<Effect_Explosion>();
		}
		if(explosionChipMgr == null){
			explosionChipMgr = GetComponent<Effect_ExplosionChip>();
		}
	}

	/// <summary>
	/// Plays the explosion first and then the chip burst, using the same grade, transform and name
	/// for both.
	/// </summary>
	public static void Play(NpcGrade grade, NpcType type, Transform refTrans, string name){
		instance.explosionMgr.Play (grade, type, refTrans, name);
		instance.explosionChipMgr.Play (grade, name, refTrans);
	}

	/// <summary>
	/// Same pair as Play, but fixed at Large grade with an empty name.
	/// </summary>
	public static void BossHurtPlay(NpcType type, Transform refTrans){
		instance.explosionMgr.Play (NpcGrade.Large, type, refTrans, string.Empty);
		instance.explosionChipMgr.Play(NpcGrade.Large, string.Empty, refTrans);
	}

	public static void muzzleIPlay(Transform refTrans){
	}

	public static void muzzleIPlay(Transform refTrans, Vector3 dir){
	}

	public static void bulletBurstPlay(characterBulletBurstKinds kind, Transform other, Transform refTrans){
		instance.characterMuzzleMgr.BurstPlay (kind, other, refTrans);
	}

	public static void superBurstUnitPlay(Transform other, Transform refTrans){
		instance.characterMuzzleMgr.SuperBurstExplosionPlay (other, refTrans);
	}
	/// <summary>
	/// Returns the sprite animation created by the NPC muzzle component so the caller can control
	/// it.
	/// </summary>
	public static SpriteAniSupport muzzleIPlay(MuzzleEffectStyle _style, NpcBulletColor color, Vector3 position, Quaternion rot){
		return instance.npcMuzzleMgr.Play (_style, color, position, rot);
	}
}
