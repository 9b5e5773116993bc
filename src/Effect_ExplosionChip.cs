/*
 * Throws small debris sprites out from a dead NPC of Medium grade or higher, with counts and start
 * delays that grow with grade. OnEnable loads the shared explosion prefab and rebuilds two lists
 * of eight chip clips, one per side. makeChip then spawns each chip with a random velocity and
 * picks a clip whose side matches the sign of that velocity. A name-keyed override map can
 * suppress the chips, as it does for BigTank.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Effect_ExplosionChip : MonoBehaviour
{
	private void OnEnable()
	{
		if (!this.init)
		{
			this.init = true;
			this._transform = base.transform;
			this.setExceptionNpcList();
		}
		if (this.sb == null)
		{
			this.sb = new StringBuilder();
		}
		this.sb.Length = 0;
		this.LoadPrefab();
		this.animationClipCaching();
	}

	private void LoadPrefab()
	{
		if (this.chipPrefab == null)
		{
			this.chipPrefab = (ManagedAssetManager.getAsset(ManagedAssetNames.NpcExplosion, typeof(SpriteAniSupport)) as SpriteAniSupport);
		}
	}

	/// <summary>
	/// The lists are cleared and refilled on every enable, so each side holds exactly eight clips,
	/// named from Explosions_Chip_Left_00 to Explosions_Chip_Right_07. Index 0 is Left and index 1
	/// is Right.
	/// </summary>
	private void animationClipCaching()
	{
		if (this.chipAniClipList == null)
		{
			this.chipAniClipList = new List<tk2dSpriteAnimationClip>[2];
		}
		tk2dSpriteAnimator animator = this.chipPrefab.GetComponent<tk2dSpriteAnimator>();
		for (int i = 0; i < this.chipAniClipList.Length; i++)
		{
			if (this.chipAniClipList[i] == null)
			{
				this.chipAniClipList[i] = new List<tk2dSpriteAnimationClip>();
			}
			this.chipAniClipList[i].Clear();
			for (int j = 0; j < 8; j++)
			{
				this.sb.Length = 0;
				this.sb.AppendFormat("Explosions_Chip_{0}_{1:D2}", (i != 0) ? "Right" : "Left", j);
				this.chipAniClipList[i].Add(animator.GetClipByName(this.sb.ToString()));
			}
		}
	}

	private void setExceptionNpcList()
	{
		if (this.exceptionList == null)
		{
			this.exceptionList = new Dictionary<string, Action<Transform>>();
		}
		this.exceptionList.Add("BigTank", new Action<Transform>(this.explosionNone));
	}

	public void Play(NpcGrade grade, string prefabName, Transform _refTransform)
	{
		// This relies on the NpcGrade ordering: any grade declared before Medium produces no
		// chips.
		if (grade < NpcGrade.Medium)
		{
			return;
		}
		if (!string.IsNullOrEmpty(prefabName) && this.checkExceptionExplosion(_refTransform, prefabName))
		{
			return;
		}
		this.makeChip(grade, prefabName, _refTransform);
	}

	/// <summary>
	/// For example, a StageBoss gets 60 chips, each with a delay of 1.5 to 2.5 plus 2 seconds, so
	/// between 3.5 and 4.5 seconds.
	/// </summary>
	private void makeChip(NpcGrade grade, string prefabName, Transform _refTransform)
	{
		int chipCount = this.getChipCount(grade);
		float extraDelay = this.getDelay(grade);
		for (int i = 0; i < chipCount; i++)
		{
			float delay = UnityEngine.Random.Range(1.5f, 2.5f) + extraDelay;
			Vector2 chipVelocity = this.getChipVelocity(grade);
			tk2dSpriteAnimationClip chipAniClip = this.getChipAniClip(chipVelocity.x);
			SpriteAniSupport spriteAniSupport = this.chipPrefab.Spawn(_refTransform.position);
			// Spawn's result is checked before use, and a null result skips only this chip.
			if (spriteAniSupport)
			{
				spriteAniSupport.transform.parent = this._transform;
				spriteAniSupport.rigidbody2D.velocity = chipVelocity;
				spriteAniSupport.PlayAlpha(chipAniClip, delay, 1f, gameSortingLayers.effect_npc_air);
			}
		}
	}

	private float getDelay(NpcGrade grade)
	{
		float result = 0f;
		if (grade == NpcGrade.MiddleBoss)
		{
			result = 1f;
		}
		if (grade == NpcGrade.StageBoss)
		{
			result = 2f;
		}
		return result;
	}

	private int getChipCount(NpcGrade grade)
	{
		int result = 0;
		switch (grade)
		{
		case NpcGrade.Medium:
		case NpcGrade.Item:
		case NpcGrade.RandomItem:
			result = 7;
			break;
		case NpcGrade.Large:
			result = 12;
			break;
		case NpcGrade.Ultra:
			result = 15;
			break;
		case NpcGrade.MiddleBoss:
			result = 30;
			break;
		case NpcGrade.StageBoss:
			result = 60;
			break;
		}
		return result;
	}

	/// <summary>
	/// A rightward or zero x velocity picks the Right clips and a leftward one the Left clips. The
	/// clip within that side is chosen at random from the eight.
	/// </summary>
	private tk2dSpriteAnimationClip getChipAniClip(float xVelocity)
	{
		this.sb.Length = 0;
		int clipIndex = UnityEngine.Random.Range(0, 8);
		int sideIndex = 0;
		if (0f <= xVelocity)
		{
			sideIndex = 1;
		}
		return this.chipAniClipList[sideIndex][clipIndex];
	}

	/// <summary>
	/// Horizontal speed falls within ±5 and vertical speed within -2 to 7, so most chips fly
	/// upward. The grade argument is not read.
	/// </summary>
	private Vector2 getChipVelocity(NpcGrade grade)
	{
		Vector2 velocity = Vector2.zero;
		velocity.x += UnityEngine.Random.Range(-5f, 5f);
		velocity.y += UnityEngine.Random.Range(-2f, 7f);
		return velocity;
	}

	private bool checkExceptionExplosion(Transform refTrans, string name)
	{
		if (this.exceptionList == null || this.exceptionList.Count == 0)
		{
			return false;
		}
		Action<Transform> action = null;
		if (this.exceptionList.TryGetValue(name, out action))
		{
			action(refTrans);
			return true;
		}
		return false;
	}

	/// <summary>
	/// This handler is empty, but a match still makes checkExceptionExplosion return true, so Play
	/// skips chips for that name.
	/// </summary>
	private void explosionNone(Transform refTrans)
	{
	}

	private SpriteAniSupport chipPrefab;

	private bool init;

	private StringBuilder sb;

	private Transform _transform;

	private Dictionary<string, Action<Transform>> exceptionList;

	private List<tk2dSpriteAnimationClip>[] chipAniClipList;
}
