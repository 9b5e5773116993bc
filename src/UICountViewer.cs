using UnityEngine;

// A badge on a lobby button: shown with a count or a mark, hidden when there is nothing to show.
public class UICountViewer : MonoBehaviour
{
	public GameObject countGroup;
	public UILabel countLabel;

	public void UpdateCountUI(int count)
	{
		UpdateCountUI(count > 0, count.ToString());
	}

	public void UpdateCountUI(bool show, string text)
	{
		if (countLabel != null)
		{
			countLabel.text = text;
		}
		NGUITools.SetActive(countGroup, show);
	}
}
