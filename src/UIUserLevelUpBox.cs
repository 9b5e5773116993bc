using UnityEngine;

// The box ExpContainer shows when the player's exp crosses into a new level: the new level and what it opens.
public class UIUserLevelUpBox : MonoBehaviour
{
	public UIPanel panel;
	public UILabel levelLabel;
	public UILabel descriptionLabel;
	public Animation openAni;

	public bool IsShow()
	{
		if (panel == null)
		{
			return false;
		}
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

		if (panel != null)
		{
			NGUITools.SetActive(panel.gameObject, true);
		}

		if (openAni != null)
		{
			openAni.Play();
		}
	}

	public void OnOkButtonClick()
	{
		if (panel != null)
		{
			NGUITools.SetActive(panel.gameObject, false);
		}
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
