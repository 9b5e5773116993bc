/*
 * Refresh keeps the player's posts that have not expired and sizes the recycling scroll view to
 * them. The view calls onIndexChanged to fill each visible row from items by index. Receive asks
 * for all the given posts in one receive_postal request.
 */
using UnityEngine;
using System.Collections.Generic;

// The post box: the posts of load_postal not expired, one UIPostBoxListItem each; a post pressed, or all of them
// ("receive all"), are asked for with receive_postal.
public class UIPostBoxListManager : MonoBehaviour
{
	[HideInInspector]
	public List<UIPostBoxInformation> items = new List<UIPostBoxInformation>();
	private UIScrollViewRecycleViewer _uiScrollViewRecycleViewer = null;

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		// The current time as a unix stamp taken from UTC moved nine hours ahead, the clock that
		// deleteTime is compared with.
		double now = CartonUnityHelper.ConvertToUnixTimeStampKorea(System.DateTime.UtcNow.AddHours(9));
		// A deleteTime of 0 or below never expires.
		items = PlayerBaseInformationManager.Instance.postList.FindAll(x => x.deleteTime <= 0 || x.deleteTime > now);

		if (_uiScrollViewRecycleViewer == null)
		{
			_uiScrollViewRecycleViewer = GetComponent<UIScrollViewRecycleViewer>();
		}
		if (_uiScrollViewRecycleViewer != null)
		{
			_uiScrollViewRecycleViewer.initialize(items.Count, 1, onIndexChanged, false);
		}
	}

	private void onIndexChanged(RecycleItem item)
	{
		// A row whose index is past the list's end is left as it was.
		if (item.index >= items.Count)
		{
			return;
		}
		UIPostBoxListItem target = item.target.GetComponent<UIPostBoxListItem>();
		if (target == null)
		{
			return;
		}
		if (target.manager == null)
		{
			target.manager = this;
		}
		target.UpdateInformation(item.index);
	}

	public void Receive(List<UIPostBoxInformation> posts)
	{
		// An empty list sends nothing, so receive all with no posts never reaches the server.
		if (posts.Count == 0)
		{
			return;
		}
		// Only the ids go to the server, in the order of the given list.
		List<int> ids = new List<int>();
		foreach (UIPostBoxInformation post in posts)
		{
			ids.Add(post.id);
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("post_ids", ids);
		StartCoroutine(NetworkModule.NetworkManager.Instance.sendData(NetworkModule.PacketInfo.receive_postal, data, true));
	}

	public void OnReceiveAllButtonClick()
	{
		Receive(items);
	}
}
