using UnityEngine;

// One account to choose in the Facebook sign-in box (0: the one linked to Facebook, 1: this device's): its name, level and cash.
public class UISignFacebookItem : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel cashLabel;
	public GameObject selectedMark;
	public UISignFacebookBox manager;
	public int index = -1;

	public void UpdateInformation(int newIndex)
	{
		index = newIndex;

		UISignFbInfo info = manager.infos[index];
		nameLabel.text = info != null ? info.userName : string.Empty;
		levelLabel.text = info != null ? ExpContainer.Instance.GetUserLevel(info.exp).ToString() : string.Empty;
		cashLabel.text = info != null ? CartonUnityHelper.SeperatedPointString(info.cash) : string.Empty;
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
