/*
 * Spawns a short muzzle-flash sprite when an NPC fires, choosing the animation by firing style and
 * returning the spawned sprite to the caller.
 */
using System.Text;
using UnityEngine;

public class Effect_NpcMuzzle : MonoBehaviour
{
	private void OnEnable()
	{
		if (!this.init)
		{
			this.init = true;
			if (this.sb == null)
			{
				this.sb = new StringBuilder();
			}
		}
		this.LoadPrefab();
	}

	/// <summary>
	/// The muzzle asset is fetched again on every enable.
	/// </summary>
	private void LoadPrefab()
	{
		this._muzzleEffect = (ManagedAssetManager.getAsset(ManagedAssetNames.monsterMuzzle, typeof(SpriteAniSupport)) as SpriteAniSupport);
	}

	public SpriteAniSupport Play(MuzzleEffectStyle _style, NpcBulletColor color, Vector3 position, Quaternion rot)
	{
		return this.muzzleInstantiate(_style, color, position, rot);
	}

	/// <summary>
	/// Returns null when the asset was not found. Otherwise the Nway and Circle styles each load
	/// their clip for 0.2 seconds, and other styles return a spawned sprite with no clip loaded.
	/// </summary>
	private SpriteAniSupport muzzleInstantiate(MuzzleEffectStyle _style, NpcBulletColor color, Vector3 position, Quaternion rot)
	{
		if (this._muzzleEffect == null)
		{
			return null;
		}
		SpriteAniSupport muzzle = this._muzzleEffect.Spawn(position, rot);
		this.sb.Length = 0;
		switch (_style)
		{
		case MuzzleEffectStyle.Nway:
			muzzle.TimeOutLoad("Blue_Muzzle_Nway_0", 0.2f, gameSortingLayers.bullet_effect);
			break;
		case MuzzleEffectStyle.Circle:
			muzzle.TimeOutLoad("Blue_Muzzle_Circle_0", 0.2f, gameSortingLayers.bullet_effect);
			break;
		}
		return muzzle;
	}

	private SpriteAniSupport _muzzleEffect;

	private bool init;

	private StringBuilder sb;
}
