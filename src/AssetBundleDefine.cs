/*
 * Holds shared path and file-name constants for asset bundles, and maps a System.Type to the
 * objectType tag stored in bundle manifests.
 */
using System;
using UnityEngine;

static public class AssetBundleDefine
{
	public static readonly string savePath = "StreamingAssets";			// assetBundle 저장될 최상위 폴더
	public static readonly string ManagedNames = "ManagedNames";		// 매니지드에 등록된 객체의 경로 저장하는 텍스트
	public static readonly string versionControlPath = "AssetDatas/VersionControl";
	public static readonly string appVersionPath = "AssetDatas/AppVersion";
	public static readonly string AssetBundleResourceFile = "patch_list";// assetBundle에 관한 모든 정보를 가진 텍스트
	public static readonly string managedFolder = "Managed";
	public static readonly string nonManagedFolder = "NonManaged";
	public static readonly string cachingFolder = @"\Cache";

	/// <summary>
	/// Inverse of AssetInfo.getType. The comparisons are exact, so a subclass of a listed type, or
	/// any type not listed, yields objectType.None.
	/// </summary>
	static public objectType getType(Type _type)
	{
		if( _type == typeof(GameObject) )
		{
			return objectType.GameObject;
		}
		if( _type == typeof(Texture2D) )
		{
			return objectType.Texture2D;
		}
		if( _type == typeof(AudioSource) )
		{
			return objectType.AudioSource;
		}
		if( _type == typeof(AudioClip) )
		{
			return objectType.AudioClip;
		}
		if( _type == typeof(TextAsset))
		{
			return objectType.Text;
		}
		if( _type == typeof(FsmTemplate))
		{
			return objectType.FsmTemplate;
		}

		return objectType.None;
	}
}
