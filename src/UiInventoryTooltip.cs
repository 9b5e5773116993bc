/*
 * One instance, set in Awake and cleared in OnDestroy, lets the static ShowText and HideText reach
 * the label. ShowText builds the text from the name, attack and description that CartonUnityHelper
 * fills in, then shows the group.
 */
using UnityEngine;
using System.Text;

// The tooltip shown while an item is held pressed: its name, description and attack.
public class UiInventoryTooltip : MonoBehaviour
{
	public GameObject group;
	public UILabel textLabel;

	private static UiInventoryTooltip instance;

	void Awake()
	{
		instance = this;
		// The tooltip starts hidden until ShowText is called.
		NGUITools.SetActive(group, false);
	}

	void OnDestroy()
	{
		instance = null;
	}

	public static void ShowText(InventoryGameItem item)
	{
		// Both calls do nothing before Awake or after the object is destroyed.
		if (instance == null || item == null)
		{
			return;
		}

		string name = string.Empty;
		string description = string.Empty;
		string attack = string.Empty;
		CartonUnityHelper.GetItemTooltipString(item, out name, out description, out attack);

		StringBuilder sb = new StringBuilder();
		sb.Append(name);
		// Example: name Sword, attack 30 and a description give "Sword ATK 30", then the
		// description on a new line.
		if (!string.IsNullOrEmpty(attack))
		{
			sb.AppendFormat(" ATK {0}", attack);
		}
		if (!string.IsNullOrEmpty(description))
		{
			sb.Append("\n");
			sb.Append(description);
		}

		instance.textLabel.text = sb.ToString();
		NGUITools.SetActive(instance.group, true);
	}

	public static void HideText()
	{
		if (instance == null)
		{
			return;
		}
		NGUITools.SetActive(instance.group, false);
	}
}
