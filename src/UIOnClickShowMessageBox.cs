/*
 * Handles a click by showing either a coming-soon notice or an offer to buy the next artifact
 * slot. The buy path finds the slot index and reads its price type and amount from the price
 * table. It then opens a priced yes/no box whose yes button calls sendDataBuyEquipSlot. That
 * callback checks the player's balance against the same table row and sends buy_equip_slot,
 * relying on _buyArtifactSlotIndex staying unchanged in between.
 */
using UnityEngine;
using System.Collections.Generic;
using NetworkModule;

public class UIOnClickShowMessageBox : MonoBehaviour {

	public enum showMessageType
	{
		sealed_artifact_slot,
		coming_soon,
	}
	public showMessageType type = showMessageType.sealed_artifact_slot;

	/// <summary>
	/// Stays -1 until a buy click sets it; the confirm callback reads it as the slot being bought.
	/// </summary>
	int _buyArtifactSlotIndex = -1;

	void OnClick()
	{
		switch (type)
		{
			case showMessageType.coming_soon:
				UIMessageBox.showOk(
					Localization.Get(LocalizationTag.UI_MESSAGE_COMINGSOON),
					Localization.Get(LocalizationTag.UI_MENU_OK),
					null);
				break;

			case showMessageType.sealed_artifact_slot:
			default:
				if (PlayerBaseInformationManager.Instance == null || PlayerBaseInformationManager.Instance.artifactList == null)
				{
					return;
				}
				// 유물 슬롯 개수
				_buyArtifactSlotIndex = 0;
				// Counting stops at the first negative entry, so [3, 7, -1, -1] gives index 2 and
				// the message names slot 3.
				foreach (int artifact in PlayerBaseInformationManager.Instance.artifactList)
				{
					if (artifact < 0)
					{
						break;
					}
					++_buyArtifactSlotIndex;
				}
				if (_buyArtifactSlotIndex >= Constants.ARTIFACT_SLOT_COUNT)
				{
					return;
				}
				PriceType priceType = PriceType.cash;
				// Type code 1 means gold here; any other code is shown as cash.
				switch (Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 0])
				{
				case 1:
					{
						priceType = PriceType.gold;
					}
					break;
				}
				UIMessageBoxIconAmount.showOkCanel(
					string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_BUY_ARTIFACT_SPACE), _buyArtifactSlotIndex+1),
					Localization.Get(LocalizationTag.UI_MENU_YES),
					Localization.Get(LocalizationTag.UI_MENU_NO), sendDataBuyEquipSlot, null,
					priceType, Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 1]);
				break;

		}
		
	}

	void sendDataBuyEquipSlot()
	{
		int priceTypeValue = 0;
		// Code 2 is checked against cash and every other code against gold, with a missing player
		// manager counting as zero balance.
		switch (Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 0])
		{
		case 2:
			{
				priceTypeValue = (PlayerBaseInformationManager.Instance != null) ? PlayerBaseInformationManager.Instance.cash : 0;
				if (priceTypeValue < Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 1])
				{
					UIMessageBox.showAddCash();

					return;
				}
			}
			break;
		default:
			{
				priceTypeValue = (PlayerBaseInformationManager.Instance != null) ? PlayerBaseInformationManager.Instance.gold : 0;
				if (priceTypeValue < Constants.PRICEINFOS_BUY_ARTIFACTSLOT[_buyArtifactSlotIndex, 1])
				{
					UIMessageBox.showAddGold();

					return;
				}
			}
			break;
		}
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (data == null)
		{
			return;
		}
		data.Add("artifact_slot", _buyArtifactSlotIndex);
		// When the inventory screen exists it handles the send; otherwise this component runs the
		// network coroutine itself.
		if (UIInventory.Instance != null)
		{
			UIInventory.Instance.CheckSaveEquipAndSendData(PacketInfo.buy_equip_slot, data);
		}
		else
		{
			StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.buy_equip_slot, data, true));
		}
	}
}
