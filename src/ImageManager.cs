using UnityEngine;

/// <summary>
/// Finds the atlas and sprite of an image tag. The sprite is named as the tag;
/// in-game images (img_ingame_*, img_specialBonus_*) are in the in-game atlas, the others in the lobby atlas.
/// </summary>
public static class ImageManager
{
	public const string FORMAT_PREFIX_IMG_CHAR_ICON = "img_char_icon_{0}";
	public const string FORMAT_PREFIX_IMG_ITEM_GRADE = "img_item_grade_{0}";

	const string ATLAS_PATH = "Atlases/";
	const string ATLAS_INGAME = "InGameAtlas";
	const string ATLAS_LOBBY = "LobbyAtlas";
	static readonly string[] INGAME_PREFIXES = { "img_ingame_", "img_specialBonus_" };

	static ImageTagValue getImageTagValue(string tag)
	{
		foreach (string prefix in INGAME_PREFIXES)
		{
			if (tag.StartsWith(prefix))
			{
				return new ImageTagValue(ATLAS_INGAME, tag);
			}
		}
		return new ImageTagValue(ATLAS_LOBBY, tag);
	}

	/// <summary>
	/// An empty or none tag gives no atlas and an empty sprite name.
	/// </summary>
	public static void Get(string tag, out UIAtlas atlas, out string spriteName)
	{
		atlas = null;
		spriteName = string.Empty;
		if (string.IsNullOrEmpty(tag) || tag == ImageTag.none.ToString())
		{
			return;
		}

		ImageTagValue value = getImageTagValue(tag);
		GameObject atlasObject = Resources.Load(ATLAS_PATH + value.value0, typeof(GameObject)) as GameObject;
		if (atlasObject != null)
		{
			atlas = atlasObject.GetComponent<UIAtlas>();
		}
		spriteName = value.value1;
	}
}
