/*
 * Describes one asset inside a bundle as read from its XML manifest. getType turns the stored
 * objectType tag back into the Unity type used to load it, and gives null for None or for any tag
 * it does not list.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AssetInfo
{
	public string name;
	public string url;
	public objectType type;
	public bool cacheState = false;
	public bool needShaders = false;

	public AssetInfo() {}

	public Type getType()
	{
		if( type == objectType.GameObject )		return typeof(GameObject);
		if( type == objectType.Texture2D )		return typeof(Texture2D);
		if( type == objectType.AudioSource )	return typeof(AudioSource);
		if( type == objectType.AudioClip )		return typeof(AudioClip);
		if( type == objectType.Text )			return typeof(TextAsset);
		if( type == objectType.FsmTemplate )	return typeof(FsmTemplate);

		return null;
	}
}
