using UnityEngine;

// A reward card after a run: its cover hides the item until it is touched or "open all" turns it over.
public class UIRewardItem : MonoBehaviour
{
	public UIEquipmentIcon equipmentIcon;
	public GameObject closedGroup;
	public UIRewardItemListManager manager;
	public int index = -1;
	RewardItemInformation _info = null;

	public void UpdateInformation(int newIndex)
	{
		index = newIndex;
		_info = manager.items[newIndex];
		// A null entry leaves the card as it was last drawn.
		if (_info == null) { return; }

		bool open = _info.open;
		// The animation is queued for the list to play in turn instead of being played here.
		if (!open && manager.openAllButtonClickFlag)
		{
			// "open all": the list plays the queued animations one after another
			Animation ani = GetComponent<Animation>();
			if (ani != null) { manager.skipButtonClickAnimationQueue.Enqueue(ani); }
			open = true;
		}
		updateUI(open);
	}

	public void SetInformation(RewardItemInformation info)
	{
		_info = info;
		if (_info == null) { return; }
		// Marked open, so the card shows with its cover off and without an animation.
		_info.open = true;
		updateUI(true);
	}

	void OnClick()
	{
		if (_info == null || _info.open) { return; }
		// Set before the animation, so that a second click returns at once.
		_info.open = true;
		updateUI(true);
		Animation ani = GetComponent<Animation>();
		if (ani != null) { ani.Play(); }
	}

	void updateUI(bool open)
	{
		NGUITools.SetActive(closedGroup, !open);

		UIAtlas uiAtlas = null;
		string spriteName = string.Empty;
		int grade = 0;
		string nameText = string.Empty;
		string amountText = string.Empty;
		CartonUnityHelper.CheckUIEquipmentIconInformation(_info.item, ref uiAtlas, ref spriteName, ref grade, ref amountText, ref nameText);
		equipmentIcon.UpdateIcon(uiAtlas, spriteName, grade, amountText, nameText);
	}
}
