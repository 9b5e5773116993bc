/*
 * Fires the super burst when PlayerBurstModeChecker invokes SuperBurstFire: the character becomes
 * unbreakable, the background fades and a soul animation plays. After 0.5 s, waves of
 * SuperBurstUnit objects rise from below the screen until superBurstTime has passed.
 * canFireSuperBurst blocks a second burst until the first fully ends, and the prefabs are fetched
 * and the soul object pooled on every enable.
 */
using UnityEngine;
using System.Collections;

public class SuperBurstAction : MonoBehaviour 
{
	private SpriteAniSupport burstSoulPrefab = null;
	private SpriteAniSupport burstSoulObj = null;

	private SuperBurstUnit superBurstUnitPrefab = null;

	public float superBurstDamage;
	
	public float superBurstTime;

	[HideInInspector]
	public bool canFireSuperBurst = true;

	Stage _stage;
	
	R_BackgroundManager _bgMgr;

	pveCharacterHp _characterHp;

	float ArtifactBurstAttackDamageWeight = 0;

	void Awake()
	{
		_characterHp = FindObjectOfType<pveCharacterHp>();
	}

	public void OnEnable()
	{
		LoadPrefab();
		ObjectPooling();
	}
	
	void LoadPrefab()
	{
		burstSoulPrefab = ManagedAssetManager.getAsset( ManagedAssetNames.BurstSoul, typeof(SpriteAniSupport) ) as SpriteAniSupport;

		if( burstSoulPrefab == null )
		{

		}

		superBurstUnitPrefab = ManagedAssetManager.getAsset( ManagedAssetNames.SuperBurstUnit, typeof(SuperBurstUnit) ) as SuperBurstUnit;

		if( superBurstUnitPrefab == null )
		{

		}
	}

	void ObjectPooling()
	{
		burstSoulPrefab.CreatePool();
		// The soul object is spawned once and reused across enables; only its parent is reset.
		if( burstSoulObj == null )
			burstSoulObj = burstSoulPrefab.Spawn( new Vector3(0, 12, 0) );
		burstSoulObj.transform.parent = transform;
	}
	
	void Start()
	{
		PlayerBurstModeChecker.ResetSuperBurstModeAction();
		PlayerBurstModeChecker.AddSuperBurstModeAction( SuperBurstFire );
		
		_stage = FindObjectOfType<Stage>();
		_bgMgr = FindObjectOfType<R_BackgroundManager>();

		canFireSuperBurst = true;
	}

	/// <summary>
	/// Resets the weight before summing, so repeated calls replace the artifact and set bonuses
	/// rather than stack them.
	/// </summary>
	public void settingArtifactBonus( ArtifactManager artifactMgr )
	{
		float value = 0;

		ArtifactBurstAttackDamageWeight = 0;
		
		if( artifactMgr.getAbility( ArtifactBonusType.Burst_Damage, out value ) )
		{
			ArtifactBurstAttackDamageWeight += value;
		}
		
		if( artifactMgr.getSetAbility( ArtifactBonusType.Burst_Damage, out value ) )
		{
			ArtifactBurstAttackDamageWeight += value;
		}
	}

	/// <summary>
	/// Treats the weight as a percentage: superBurstDamage 100 with weight 20 gives 100 + 100 * 20
	/// * 0.01 = 120.
	/// </summary>
	float getDamage()
	{
		float result = 0f;
		
		result += superBurstDamage;
		result += superBurstDamage * ArtifactBurstAttackDamageWeight * 0.01f;

		return result;
	}

	public void SuperBurstFire()
	{
		if( !canFireSuperBurst )
			return;
		
		StartCoroutine("superBurstAction");
	}
	
	IEnumerator superBurstAction()
	{
		canFireSuperBurst = false;
		
		_characterHp.burstUnbreakableState( true);
		_bgMgr.FadeBackground(1f, true);

		burstSoulObj.gameObject.SetActive(true);
			
		burstSoulObj.setAnimationEndAction();
		
		burstSoulObj.Load( "BurstSoul", gameSortingLayers.burst, true );
		
		Vector3 startPos = Vector3.zero;
		startPos.y = -25;

		float soulTime = 0.5f;

		yield return new WaitForSeconds( soulTime );
		
		float startTime = Time.time;
		
		// Spawning runs for superBurstTime - 0.5 s after the soul delay; for example,
		// superBurstTime 3 gives a wave every 0.2 s for 2.5 s, about 13 waves.
		while( (Time.time - startTime) < (superBurstTime - soulTime) )
		{
			// The integer Random.Range excludes the maximum, giving 3 to 9 units per wave at x
			// from -15 to 14.
			for(int i = 0, count = Random.Range(3, 10); i < count; ++i)
			{
				startPos.x = Random.Range(-15, 15);
				
				SuperBurstUnit unitObj = superBurstUnitPrefab.Spawn( startPos );

				// Damage is read per unit, so a bonus change mid-burst affects only the units
				// spawned after it.
				unitObj.setRandomUnit( getDamage() );
				
				if( StoreHouse.In.bulletHouse != null )
				{
					unitObj.transform.parent = StoreHouse.In.bulletHouse.transform;
				}
			}
			
			yield return new WaitForSeconds(0.2f);
		}

		_bgMgr.FadeBackground(1f, false);

		yield return new WaitForSeconds( 1f );

		_characterHp.burstUnbreakableState( false);
		
		canFireSuperBurst = true;
	}
}
