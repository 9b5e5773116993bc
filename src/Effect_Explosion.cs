/*
 * Spawns layered sprite explosions and ground soot marks when an NPC dies. The pattern depends on
 * the NPC's grade and on whether it is an air or ground NPC, and a per-name override can replace
 * it. OnEnable loads one shared explosion prefab and caches its animation clips in a table indexed
 * by scale, type and kind. Every pattern routine then goes through makeExplosion, which spawns a
 * copy of that prefab, parents it under this object, gives it a velocity and queues the cached
 * clip after a delay. Ground deaths also leave a soot sprite parented to the terrain beneath them.
 * OnEnable must run before Play, because the prefab, clip table and override map are built there.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Effect_Explosion : MonoBehaviour
{
	private void OnEnable()
	{
		// The one-time setup keeps the override map from being filled twice. Dictionary.Add would
		// throw on a second "BigTank" entry if this ran again after a disable and re-enable.
		if (!this.init)
		{
			this.init = true;
			this._transform = base.transform;
			// This is null when the scene has no R_BackgroundManager, and sootEffect checks for
			// that before asking it for a background.
			this.r_backgroundMgr = (UnityEngine.Object.FindObjectOfType(typeof(R_BackgroundManager)) as R_BackgroundManager);
			this.setExceptionNpcList();
			this.sb = new StringBuilder();
			this.sb.Length = 0;
		}
		// These run on every enable, outside the guard, but the prefab fetch is skipped once the
		// reference is set.
		this.LoadPrefab();
		this.animationClipCaching();
	}

	private void LoadPrefab()
	{
		// The prefab is fetched only once, and this same prefab is the spawn source for every
		// explosion and soot sprite.
		if (this._effectPrefab == null)
		{
			this._effectPrefab = (ManagedAssetManager.getAsset(ManagedAssetNames.NpcExplosion, typeof(SpriteAniSupport)) as SpriteAniSupport);
		}
	}

	/// <summary>
	/// Fills the [scale][type] table with one clip per kind, looked up by name on the prefab's
	/// animator, so makeExplosion can index clips without building strings on each spawn.
	/// </summary>
	private void animationClipCaching()
	{
		if (this.explosionAniClipList == null)
		{
			this.explosionAniClipList = new List<tk2dSpriteAnimationClip>[2][];
		}
		tk2dSpriteAnimator animator = this._effectPrefab.GetComponent<tk2dSpriteAnimator>();
		for (int scaleIndex = 0; scaleIndex <= 1; scaleIndex++)
		{
			if (this.explosionAniClipList[scaleIndex] == null)
			{
				this.explosionAniClipList[scaleIndex] = new List<tk2dSpriteAnimationClip>[2];
			}
			for (int typeIndex = 0; typeIndex <= 1; typeIndex++)
			{
				if (this.explosionAniClipList[scaleIndex][typeIndex] == null)
				{
					this.explosionAniClipList[scaleIndex][typeIndex] = new List<tk2dSpriteAnimationClip>();
				}
				// Clips are added in the order Circle, Fire, Smoke, so a clip's list position
				// equals (int)kind, which makeExplosion relies on.
				for (Effect_Explosion.explosionKinds kind = Effect_Explosion.explosionKinds.Circle; kind <= Effect_Explosion.explosionKinds.Smoke; kind++)
				{
					this.sb.Length = 0;
					// Enum values format by their names, so scaleIndex 1, typeIndex 0 and Fire
					// produce the clip name Large_Ground_Explosions_Fire.
					this.sb.AppendFormat("{0}_{1}_Explosions_{2}", (Effect_Explosion.explosionScale)scaleIndex, (Effect_Explosion.explosionType)typeIndex, kind.ToString());
					this.explosionAniClipList[scaleIndex][typeIndex].Add(animator.GetClipByName(this.sb.ToString()));
				}
			}
		}
	}

	/// <summary>
	/// Maps an NPC name to a handler that replaces the grade-based pattern in Play.
	/// </summary>
	private void setExceptionNpcList()
	{
		if (this.exceptionList == null)
		{
			this.exceptionList = new Dictionary<string, Action<NpcGrade, Transform>>();
		}
		this.exceptionList.Add("BigTank", new Action<NpcGrade, Transform>(this.custom_bigtank));
	}

	/// <summary>
	/// A name override is checked first, and a match skips both the grade pattern and the soot step
	/// below. Grades with no case in the matching switch spawn no explosion.
	/// </summary>
	public void Play(NpcGrade grade, NpcType type, Transform refTrans, string name)
	{
		if (!string.IsNullOrEmpty(name) && this.checkExceptionExplosion(grade, refTrans, name))
		{
			return;
		}
		if (type == NpcType.Air)
		{
			// For air NPCs, Large and Ultra share the ring pattern, and both boss grades use the
			// dense boss patterns.
			switch (grade)
			{
			case NpcGrade.Small:
				this.explosion_small_air(refTrans);
				break;
			case NpcGrade.Medium:
			case NpcGrade.Item:
			case NpcGrade.RandomItem:
				this.explosion_large_air(refTrans);
				break;
			case NpcGrade.Large:
				this.custom_Air_Large(refTrans);
				break;
			case NpcGrade.Ultra:
				this.custom_Air_Large(refTrans);
				break;
			case NpcGrade.MiddleBoss:
				this.custom_MiddleBoss(type, refTrans);
				break;
			case NpcGrade.StageBoss:
				this.custom_StageBoss(type, refTrans);
				break;
			}
		}
		else if (type == NpcType.Ground)
		{
			// For ground NPCs, Medium, Large, Item and RandomItem share the plain large burst, and
			// only Ultra gets the extra scattered circles.
			switch (grade)
			{
			case NpcGrade.Small:
				this.explosion_small_ground(refTrans);
				break;
			case NpcGrade.Medium:
			case NpcGrade.Large:
			case NpcGrade.Item:
			case NpcGrade.RandomItem:
				this.explosion_large_ground(refTrans);
				break;
			case NpcGrade.Ultra:
				this.custom_Ground_Ultra(refTrans);
				break;
			case NpcGrade.MiddleBoss:
				this.custom_MiddleBoss(type, refTrans);
				break;
			case NpcGrade.StageBoss:
				this.custom_StageBoss(type, refTrans);
				break;
			}
			// Soot is added for every ground death after its explosion, including grades the
			// switch above ignores.
			this.sootEffect(grade, refTrans);
		}
	}

	/// <summary>
	/// Spawns a single scorch sprite at the NPC position and sizes it by grade. Small and Medium
	/// use Dead_Small, Large uses Dead_Large at default size, Ultra doubles it and both boss grades
	/// triple it.
	/// </summary>
	private void sootEffect(NpcGrade grade, Transform refTrans)
	{
		SpriteAniSupport spriteAniSupport = this._effectPrefab.Spawn(refTrans.position);
		// Parenting to the NPC's landform parent, or else to the background that contains the
		// point, makes the mark move with that object. If neither applies, the parent given by
		// Spawn is kept.
		if (refTrans.parent.CompareTag(c_gameTag.LandForm))
		{
			spriteAniSupport.transform.parent = refTrans.parent.transform;
		}
		else if (this.r_backgroundMgr != null)
		{
			Transform containsBackground = this.r_backgroundMgr.getContainsBackground(refTrans.position);
			if (containsBackground)
			{
				spriteAniSupport.transform.parent = containsBackground;
			}
		}
		switch (grade)
		{
		case NpcGrade.Small:
		case NpcGrade.Medium:
			spriteAniSupport.Load("Dead_Small", gameSortingLayers.landform_effect, false);
			break;
		case NpcGrade.Large:
			spriteAniSupport.Load("Dead_Large", gameSortingLayers.landform_effect, false);
			break;
		case NpcGrade.Ultra:
			spriteAniSupport.setScale(2f);
			spriteAniSupport.Load("Dead_Large", gameSortingLayers.landform_effect, false);
			break;
		case NpcGrade.MiddleBoss:
		case NpcGrade.StageBoss:
			spriteAniSupport.setScale(3f);
			spriteAniSupport.Load("Dead_Large", gameSortingLayers.landform_effect, false);
			break;
		}
	}

	/// <summary>
	/// Three-stage burst rising from the NPC: a circle on about half of the calls, then fire 2
	/// units up and smoke 4 units up, all drifting upward at 2.4. With the circle, the delays are
	/// 0, 0.4 and 0.9 seconds; without it, fire starts at 0 and smoke at 0.5.
	/// </summary>
	private void explosion_small_air(Transform refTrans)
	{
		float delay = 0f;
		Effect_Explosion.explosionScale scale = Effect_Explosion.explosionScale.Small;
		Effect_Explosion.explosionType type = Effect_Explosion.explosionType.Air;
		gameSortingLayers layer = gameSortingLayers.effect_npc_air;
		// Integer Random.Range excludes its upper bound, so this yields 0 or 1.
		if (0 < UnityEngine.Random.Range(0, 2))
		{
			this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Circle, refTrans.position, delay, new Vector2(0f, 2.4f), -1f, layer);
			delay += 0.4f;
		}
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Fire, refTrans.position + new Vector3(0f, 2f), delay, new Vector2(0f, 2.4f), -1f, layer);
		delay += 0.5f;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Smoke, refTrans.position + new Vector3(0f, 4f), delay, new Vector2(0f, 2.4f), -1f, layer);
	}

	/// <summary>
	/// Circle and fire stay still at the NPC position with zero velocity, and only the smoke drifts
	/// up slowly at 0.5. The delays come out as 0, 0.1 and 0.6 seconds.
	/// </summary>
	private void explosion_small_ground(Transform refTrans)
	{
		float delay = 0f;
		Effect_Explosion.explosionScale scale = Effect_Explosion.explosionScale.Small;
		Effect_Explosion.explosionType type = Effect_Explosion.explosionType.Ground;
		gameSortingLayers layer = gameSortingLayers.effect_npc_land;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Circle, refTrans.position, delay, Vector2.zero, -1f, layer);
		delay += 0.1f;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Fire, refTrans.position, delay, Vector2.zero, -1f, layer);
		delay += 0.5f;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Smoke, refTrans.position, delay, new Vector2(0f, 0.5f), -1f, layer);
	}

	/// <summary>
	/// Uses the same timing, offsets and coin-flip circle as explosion_small_air, but with the
	/// Large clip set.
	/// </summary>
	private void explosion_large_air(Transform refTrans)
	{
		float delay = 0f;
		Effect_Explosion.explosionScale scale = Effect_Explosion.explosionScale.Large;
		Effect_Explosion.explosionType type = Effect_Explosion.explosionType.Air;
		gameSortingLayers layer = gameSortingLayers.effect_npc_air;
		if (0 < UnityEngine.Random.Range(0, 2))
		{
			this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Circle, refTrans.position, delay, new Vector2(0f, 2.4f), -1f, layer);
			delay += 0.4f;
		}
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Fire, refTrans.position + new Vector3(0f, 2f), delay, new Vector2(0f, 2.4f), -1f, layer);
		delay += 0.5f;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Smoke, refTrans.position + new Vector3(0f, 4f), delay, new Vector2(0f, 2.4f), -1f, layer);
	}

	/// <summary>
	/// Circle, fire and smoke start at 0, 0.4 and 0.9 seconds and all drift up at 2.4, with the
	/// smoke starting 3 units above the NPC.
	/// </summary>
	private void explosion_large_ground(Transform refTrans)
	{
		float delay = 0f;
		Effect_Explosion.explosionScale scale = Effect_Explosion.explosionScale.Large;
		Effect_Explosion.explosionType type = Effect_Explosion.explosionType.Ground;
		gameSortingLayers layer = gameSortingLayers.effect_npc_land;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Circle, refTrans.position, delay, new Vector2(0f, 2.4f), -1f, layer);
		delay += 0.4f;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Fire, refTrans.position, delay, new Vector2(0f, 2.4f), -1f, layer);
		delay += 0.5f;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Smoke, refTrans.position + new Vector3(0f, 3f), delay, new Vector2(0f, 2.4f), -1f, layer);
	}

	/// <summary>
	/// Returns true only when name has a handler, after running that handler with the grade and
	/// transform. An empty map or an unknown name returns false, so Play falls through to the grade
	/// pattern.
	/// </summary>
	private bool checkExceptionExplosion(NpcGrade grade, Transform refTrans, string name)
	{
		if (this.exceptionList == null || this.exceptionList.Count == 0)
		{
			return false;
		}
		Action<NpcGrade, Transform> action = null;
		if (this.exceptionList.TryGetValue(name, out action))
		{
			action(grade, refTrans);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Spawns a prefab copy at pos, parents it under this component's transform and gives it a
	/// constant velocity. It then hands the copy the cached clip to play after delay on the given
	/// layer. A spriteScale of 0 or less leaves the sprite's scale unchanged, which is why the
	/// simple patterns pass -1.
	/// </summary>
	private void makeExplosion(Effect_Explosion.explosionScale scale, Effect_Explosion.explosionType type, Effect_Explosion.explosionKinds kind, Vector3 pos, float delay, Vector2 velocity, float spriteScale, gameSortingLayers layer)
	{
		SpriteAniSupport spriteAniSupport = this._effectPrefab.Spawn(pos);
		spriteAniSupport.transform.parent = this._transform;
		spriteAniSupport.rigidbody2D.velocity = velocity;
		tk2dSpriteAnimationClip clip = this.explosionAniClipList[(int)scale][(int)type][(int)kind];
		spriteAniSupport.delayLoad(delay, clip, layer);
		if (0f < spriteScale)
		{
			spriteAniSupport.setScale(spriteScale);
		}
		// The sort values give fire the highest rank (2), smoke 1 and the circle 0, so the three
		// stages of a burst are ranked the same way whatever order they spawn in.
		switch (kind)
		{
		case Effect_Explosion.explosionKinds.Circle:
			spriteAniSupport.setSorting(0);
			break;
		case Effect_Explosion.explosionKinds.Fire:
			spriteAniSupport.setSorting(2);
			break;
		case Effect_Explosion.explosionKinds.Smoke:
			spriteAniSupport.setSorting(1);
			break;
		}
	}

	/// <summary>
	/// Override for BigTank: a small ground burst plus soot, whatever its grade or air/ground type.
	/// </summary>
	private void custom_bigtank(NpcGrade grade, Transform refTrans)
	{
		this.explosion_small_ground(refTrans);
		this.sootEffect(grade, refTrans);
	}

	/// <summary>
	/// A 1.6x circle goes off at the centre, then four fire/smoke pairs along the right, up, left
	/// and down directions, with fire 2 units out and smoke 4 units out. Fire delays step through
	/// 0.1, 0.2, 0.3 and 0.4 seconds, and each smoke starts 0.1 seconds after its fire.
	/// </summary>
	private void custom_Air_Large(Transform refTrans)
	{
		Effect_Explosion.explosionScale scale = Effect_Explosion.explosionScale.Large;
		Effect_Explosion.explosionType type = Effect_Explosion.explosionType.Air;
		gameSortingLayers layer = gameSortingLayers.effect_npc_air;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Circle, refTrans.position, 0f, new Vector2(0f, 2.4f), 1.6f, layer);
		List<Vector3> directions = new List<Vector3>();
		this.InitCircleDirections(4, false, directions, 0f);
		float delay = 0.1f;
		for (int i = 0; i < 4; i++)
		{
			this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Fire, refTrans.position + directions[i] * 2f, delay, new Vector2(0f, 2.4f), -1f, layer);
			this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Smoke, refTrans.position + directions[i] * 4f, delay + 0.1f, new Vector2(0f, 2.4f), -1f, layer);
			delay += 0.1f;
		}
	}

	/// <summary>
	/// Works like custom_Air_Large but on the ground layer. It adds four small 1.2x circles
	/// scattered within ±3 units and started within the first 0.3 seconds, and it enlarges the ring
	/// sprites to 1.4x.
	/// </summary>
	private void custom_Ground_Ultra(Transform refTrans)
	{
		Effect_Explosion.explosionScale scale = Effect_Explosion.explosionScale.Large;
		Effect_Explosion.explosionType type = Effect_Explosion.explosionType.Ground;
		gameSortingLayers layer = gameSortingLayers.effect_npc_land;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Circle, refTrans.position, 0f, new Vector2(0f, 2.4f), 1.6f, layer);
		for (int i = 0; i < 4; i++)
		{
			Vector3 offset = Vector3.zero;
			offset.x += UnityEngine.Random.Range(-3f, 3f);
			offset.y += UnityEngine.Random.Range(-3f, 3f);
			this.makeExplosion(Effect_Explosion.explosionScale.Small, type, Effect_Explosion.explosionKinds.Circle, refTrans.position + offset, UnityEngine.Random.Range(0f, 0.3f), new Vector2(0f, 2.4f), 1.2f, layer);
		}
		List<Vector3> directions = new List<Vector3>();
		this.InitCircleDirections(4, false, directions, 0f);
		float delay = 0.1f;
		for (int j = 0; j < 4; j++)
		{
			this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Fire, refTrans.position + directions[j] * 2f, delay, new Vector2(0f, 2.4f), 1.4f, layer);
			this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Smoke, refTrans.position + directions[j] * 4f, delay + 0.1f, new Vector2(0f, 2.4f), 1.4f, layer);
			delay += 0.1f;
		}
	}

	/// <summary>
	/// Air bosses draw on effect_npc_L_air instead of effect_npc_air, and ground bosses use the
	/// land layer. After a 2x central circle, 16 small 1.4x circles go off at random points in a
	/// 14-unit square between 0.3 and 0.8 seconds.
	/// </summary>
	private void custom_MiddleBoss(NpcType npcType, Transform refTrans)
	{
		Effect_Explosion.explosionScale scale = Effect_Explosion.explosionScale.Large;
		Effect_Explosion.explosionType type = (npcType != NpcType.Air) ? Effect_Explosion.explosionType.Ground : Effect_Explosion.explosionType.Air;
		gameSortingLayers layer = (npcType != NpcType.Air) ? gameSortingLayers.effect_npc_land : gameSortingLayers.effect_npc_L_air;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Circle, refTrans.position, 0f, new Vector2(0f, 2.4f), 2f, layer);
		for (int i = 0; i < 16; i++)
		{
			Vector3 offset = Vector3.zero;
			offset.x += UnityEngine.Random.Range(-7f, 7f);
			offset.y += UnityEngine.Random.Range(-7f, 7f);
			this.makeExplosion(Effect_Explosion.explosionScale.Small, type, Effect_Explosion.explosionKinds.Circle, refTrans.position + offset, UnityEngine.Random.Range(0.3f, 0.8f), new Vector2(0f, 2.4f), 1.4f, layer);
		}
		List<Vector3> directions = new List<Vector3>();
		this.InitCircleDirections(4, false, directions, 0f);
		float delay = 0.1f;
		// Twenty fire/smoke pairs then fill the same square between 0.8 and 1.6 seconds.
		for (int j = 0; j < 20; j++)
		{
			// Integer Range(0, 2) gives 0 or 1, picking the Small or Large clips at random, and
			// the sprite scale varies from 1 to 1.7. Each smoke follows its fire at the same spot
			// 0.2 seconds later.
			Effect_Explosion.explosionScale randomScale = (Effect_Explosion.explosionScale)UnityEngine.Random.Range(0, 2);
			float spriteScale = UnityEngine.Random.Range(1f, 1.7f);
			delay = UnityEngine.Random.Range(0.8f, 1.6f);
			Vector3 offset = Vector3.zero;
			offset.x += UnityEngine.Random.Range(-7f, 7f);
			offset.y += UnityEngine.Random.Range(-7f, 7f);
			this.makeExplosion(randomScale, type, Effect_Explosion.explosionKinds.Fire, refTrans.position + offset, delay, new Vector2(0f, 2.4f), spriteScale, layer);
			this.makeExplosion(randomScale, type, Effect_Explosion.explosionKinds.Smoke, refTrans.position + offset, delay + 0.2f, new Vector2(0f, 2.4f), spriteScale, layer);
		}
	}

	/// <summary>
	/// The largest pattern: a 2x central circle, 25 small circles, a ring of 12 fire/smoke pairs at
	/// 1.6x, and 20 randomly sized pairs spread between 0.8 and 2 seconds.
	/// </summary>
	private void custom_StageBoss(NpcType npcType, Transform refTrans)
	{
		Effect_Explosion.explosionScale scale = Effect_Explosion.explosionScale.Large;
		Effect_Explosion.explosionType type = (npcType != NpcType.Air) ? Effect_Explosion.explosionType.Ground : Effect_Explosion.explosionType.Air;
		gameSortingLayers layer = (npcType != NpcType.Air) ? gameSortingLayers.effect_npc_land : gameSortingLayers.effect_npc_L_air;
		this.makeExplosion(scale, type, Effect_Explosion.explosionKinds.Circle, refTrans.position, 0f, new Vector2(0f, 2.4f), 2f, layer);
		for (int i = 0; i < 25; i++)
		{
			Vector3 offset = Vector3.zero;
			offset.x += UnityEngine.Random.Range(-10f, 10f);
			offset.y += UnityEngine.Random.Range(10f, 35f);
			this.makeExplosion(Effect_Explosion.explosionScale.Small, type, Effect_Explosion.explosionKinds.Circle, offset, UnityEngine.Random.Range(0.3f, 0.8f), new Vector2(0f, 2.4f), 1.4f, layer);
		}
		List<Vector3> directions = new List<Vector3>();
		// Twelve directions 30 degrees apart, starting at angle 0, place the ring sprites evenly
		// at radius 5 around the NPC.
		this.InitCircleDirections(12, false, directions, 0f);
		float delay = 0.1f;
		for (int j = 0; j < 12; j++)
		{
			Effect_Explosion.explosionScale ringScale = Effect_Explosion.explosionScale.Large;
			delay = UnityEngine.Random.Range(0.8f, 1.6f);
			Vector3 offset = Vector3.zero;
			offset.x += UnityEngine.Random.Range(-8f, 8f);
			offset.y += UnityEngine.Random.Range(15f, 30f);
			this.makeExplosion(ringScale, type, Effect_Explosion.explosionKinds.Fire, refTrans.position + directions[j] * 5f, delay, new Vector2(0f, 2.4f), 1.6f, layer);
			this.makeExplosion(ringScale, type, Effect_Explosion.explosionKinds.Smoke, refTrans.position + directions[j] * 5f, delay + 0.2f, new Vector2(0f, 2.4f), 1.6f, layer);
		}
		for (int k = 0; k < 20; k++)
		{
			Effect_Explosion.explosionScale randomScale = (Effect_Explosion.explosionScale)UnityEngine.Random.Range(0, 2);
			float spriteScale = UnityEngine.Random.Range(1f, 1.7f);
			delay = UnityEngine.Random.Range(0.8f, 2f);
			Vector3 offset = Vector3.zero;
			offset.x += UnityEngine.Random.Range(-8f, 8f);
			offset.y += UnityEngine.Random.Range(15f, 30f);
			this.makeExplosion(randomScale, type, Effect_Explosion.explosionKinds.Fire, offset, delay, new Vector2(0f, 2.4f), spriteScale, layer);
			this.makeExplosion(randomScale, type, Effect_Explosion.explosionKinds.Smoke, offset, delay + 0.2f, new Vector2(0f, 2.4f), spriteScale, layer);
		}
	}

	/// <summary>
	/// Appends n unit vectors evenly spaced around a circle to dirList, starting at startAngle
	/// degrees, or half a step later when odd is true. For n = 4 with odd false the angles are 0,
	/// 90, 180 and 270 degrees; with odd true they become 45, 135, 225 and 315. Each Vector2 is
	/// widened to a Vector3 with z 0 when added, and an n of 0 or less adds nothing.
	/// </summary>
	private void InitCircleDirections(int n, bool odd, List<Vector3> dirList, float startAngle)
	{
		float step = Mathf.PI * 2f / n;
		float angle = odd ? (step / 2f) : 0f;
		angle += Mathf.Deg2Rad * startAngle;
		for (int i = 0; i < n; i++)
		{
			Vector2 direction = Vector2.zero;
			direction.x = Mathf.Cos(angle);
			direction.y = Mathf.Sin(angle);
			dirList.Add(direction.normalized);
			angle += step;
		}
	}

	/// <summary>
	/// Pooled explosion prefab: makeExplosion and sootEffect spawn from it, and
	/// animationClipCaching reads its animator.
	/// </summary>
	private SpriteAniSupport _effectPrefab;

	private bool init;

	/// <summary>
	/// Cached own transform, used as the parent of every explosion sprite.
	/// </summary>
	private Transform _transform;

	/// <summary>
	/// NPC name to override handler, consulted by checkExceptionExplosion before the grade switch.
	/// </summary>
	private Dictionary<string, Action<NpcGrade, Transform>> exceptionList;

	private R_BackgroundManager r_backgroundMgr;

	/// <summary>
	/// Reused buffer for building clip names.
	/// </summary>
	private StringBuilder sb;

	/// <summary>
	/// Indexed as [(int)explosionScale][(int)explosionType][(int)explosionKinds].
	/// </summary>
	private List<tk2dSpriteAnimationClip>[][] explosionAniClipList;

	private enum explosionKind
	{
		Small_Air_Explosions_Circle,
		Small_Air_Explosions_Fire,
		Small_Air_Explosions_Smoke,
		Small_Ground_Explosions_Circle,
		Small_Ground_Explosions_Fire,
		Small_Ground_Explosions_Smoke,
		Large_Air_Explosions_Circle,
		Large_Air_Explosions_Fire,
		Large_Air_Explosions_Smoke,
		Large_Ground_Explosions_Circle,
		Large_Ground_Explosions_Fire,
		Large_Ground_Explosions_Smoke
	}

	/// <summary>
	/// The numeric values of explosionScale, explosionType and explosionKinds serve as indices into
	/// explosionAniClipList, and their names form parts of the clip names. Reordering or renaming
	/// any of them changes which clip is found.
	/// </summary>
	private enum explosionScale
	{
		Small,
		Large
	}

	private enum explosionType
	{
		Ground,
		Air
	}

	private enum explosionKinds
	{
		Circle,
		Fire,
		Smoke
	}
}
