/*
 * Stores 2D collider shapes for bullets, loaded from a Resources XML through BaseContainer and
 * saved back into the project's Assets/Resources folder. Instance creates and loads the container
 * on first use.
 */
using UnityEngine;
using System;

using System.Xml.Serialization;

[System.Serializable]
public class BulletColliderElement : BaseContainerElement
{
	public int clipId;
	public ColliderType type;
	public Vector2 center;
	public float radius;
	public Vector2 size;
	
	public BulletColliderElement()
	{
	}
	
	/// <summary>
	/// Resets the element to a circle at the origin with zero size; name keeps its current value.
	/// </summary>
	public void Clear()
	{
		type = ColliderType.CircleCollider2D;
		clipId = 0;
		center = Vector2.zero;
		radius = 0;
		size = Vector2.zero;
	}

	/// <summary>
	/// Copies the shape fields only; the copy's name is not set and stays null.
	/// </summary>
	public BulletColliderElement Copy()
	{
		return new BulletColliderElement () {
			type = this.type,
			clipId = this.clipId,
			center = this.center,
			radius = this.radius,
			size = this.size
		};
	}
}

public class BulletColliderContainer: BaseContainer<BulletColliderElement>
{
	#region Variables
	private static BulletColliderContainer instance = null;
	
	// 경로
	static string localPath = Application.dataPath + "/Resources/Xmls/";
	static string fileName = "BulletColliderData.xml";
	
	static string applicationPath = "Xmls/BulletColliderData";
	#endregion

	#region Properties
	public static BulletColliderContainer Instance
	{
		get
		{
			if(null == instance)
			{	
				instance = ScriptableObject.CreateInstance("BulletColliderContainer") as BulletColliderContainer;
				instance.Load();
			}
			return instance;
		}
	}
	#endregion

	#region Events

	public override void Save()
	{
		// This resolves to the same XML that Load reads through Resources by its extensionless
		// relative path.
		string savePath = System.IO.Path.Combine(localPath, fileName);
		SaveData(savePath);
	}

	#endregion

	public override void Load()
	{
		LoadData(applicationPath, false);		
	}
}
