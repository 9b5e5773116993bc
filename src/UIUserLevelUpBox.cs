using UnityEngine;

// The box ExpContainer shows when the player's exp crosses into a new level: the new level and what it opens.
public class UIUserLevelUpBox : MonoBehaviour
{
	public UIPanel panel;
	public UILabel levelLabel;
	public UILabel descriptionLabel;

	public bool IsShow()
	{
		return NGUITools.GetActive(panel.gameObject);
	}

	public void Show(int level, string description)
	{
		if (levelLabel != null)
		{
			levelLabel.text = level.ToString();
		}

		if (descriptionLabel != null)
		{
			descriptionLabel.text = description;
		}

		NGUITools.SetActive(panel.gameObject, true);
	}

	public void OnOkButtonClick()
	{
		NGUITools.SetActive(panel.gameObject, false);
	}

	public bool CheckAndHide()
	{
		if (!IsShow())
		{
			return false;
		}
		OnOkButtonClick();
		return true;
	}
}
