/*
 * Lays out the lobby items the player has bought. The positions captured the first time the object
 * is enabled are handed out in order to purchased items, so those items pack together with no
 * gaps. When a random item index is set, the next free position goes to the random-item sprite.
 * Unbought items are hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UILobbyItemUsageViewer : MonoBehaviour 
{
	public GameObject randomSprite;
	public List<GameObject> items = new List<GameObject>();

	private Queue<Vector3> localPostions = new Queue<Vector3>();

	void OnEnable()
	{
		if (localPostions.Count == 0)	// 처음 켜질 때의 원래 자리만 모은다
		{
			foreach (GameObject item in items)
			{
				if (item == null) return;
				localPostions.Enqueue(item.transform.localPosition);
			}

			if (randomSprite != null)
			{
				localPostions.Enqueue(randomSprite.transform.localPosition);
			}
		}
		// Copying the queue keeps the saved positions intact for the next enable.
		Queue<Vector3> positions = new Queue<Vector3>(localPostions);

		// With no PlayerStatusManager these five flags stay false, so every listed item among the
		// first five is hidden.
		bool[] purchasedList = new bool[5];
		int randomLobbyItemIndex = -1;

		if (PlayerStatusManager.Instance != null)
		{
			purchasedList = PlayerStatusManager.Instance.purchasedLobbyItems;
			randomLobbyItemIndex = PlayerStatusManager.Instance.randomLobbyItemIndex;
		}

		int lobbyIndex = 0;

		foreach (bool isPurchased in purchasedList)
		{
			if (lobbyIndex >= items.Count || items[lobbyIndex] == null) continue;

			if (positions.Count > 0 && isPurchased)
			{
				items[lobbyIndex].SetActive(true);

				UISprite itemSprite = items[lobbyIndex].GetComponent<UISprite>();
				if (itemSprite != null)
				{
					ImageTag iconTag = lobbyIndex < UILobbyItemListMananger.IMAGETAG_ICON.Length ? UILobbyItemListMananger.IMAGETAG_ICON[lobbyIndex, 1] : ImageTag.none;

					CartonUnityHelper.ChangeIconImage(iconTag, itemSprite);
				}

				// Example: if only items 1 and 3 are bought, item 1 takes the first saved position
				// and item 3 takes the second.
				items[lobbyIndex].transform.localPosition = positions.Dequeue();
			}
			else
			{
				NGUITools.SetActive(items[lobbyIndex], false);
			}

			++lobbyIndex;
		}

		bool randomActivated = false;
		if (randomLobbyItemIndex >= 0 && randomSprite != null)
		{
			randomActivated = true;

			randomSprite.transform.localPosition = positions.Dequeue();

			UISprite randomItemSprite = randomSprite.GetComponent<UISprite>();

			if (randomItemSprite != null)
			{
				CartonUnityHelper.ChangeIconImage(UIRandomLobbyItem.IMAGETAG_ICON[randomLobbyItemIndex], randomItemSprite);
			}
		}

		NGUITools.SetActive(randomSprite, randomActivated);
	}
}
