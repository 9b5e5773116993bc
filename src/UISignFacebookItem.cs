using UnityEngine;

// One account to choose in the Facebook sign-in box (0: the one linked to Facebook, 1: this device's): rank, name, cash.
public class UISignFacebookItem : MonoBehaviour
{
	public UILabel rankLabel;
	public UILabel nameLabel;
	public UILabel cashLabel;
	public GameObject selectedMark;
	public UISignFacebookBox manager;
	public int index = -1;

	public void UpdateInformation(int newIndex)
	{
		index = newIndex;

		UISignFbInfo info = (manager != null && index >= 0 && index < manager.infos.Length) ? manager.infos[index] : null;

		if (rankLabel != null)
		{
			rankLabel.text = info != null ? string.Format("Rank {0}", ExpContainer.Instance.GetUserLevel(info.exp)) : string.Empty;
		}

		if (nameLabel != null)
		{
			nameLabel.text = info != null ? info.userName : string.Empty;
		}

		if (cashLabel != null)
		{
			cashLabel.text = info != null ? CartonUnityHelper.SeperatedPointString(info.cash) : string.Empty;
		}
	}

	public void UpdateUISelectionState(int selected)
	{
		NGUITools.SetActive(selectedMark, selected >= 0 && selected == index);
	}

	void OnClick()
	{
		if (manager == null || index < 0 || manager.infos[index] == null)
		{
			return;
		}
		manager.SetSelected(index);
	}
}
