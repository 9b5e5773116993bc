// The Lobby's screens through the Player's scene files (Start, Lobby) and the game's network layer, with the server
// stand-in as a process (GameTest.Server); each test logs in once with a new account and walks a few of them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds one GameTest.Server for the class and shares it across every test, so accounts,
/// rankings and logs from one test stay visible to the others.
/// </summary>
public class LobbyTests : GameTest, IClassFixture<GameTest.Server>
{
	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every test, not once for the
	/// class.
	/// </summary>
	public LobbyTests(Server server)
	{
		Connect(server, "Start", "Lobby");
		ExpContainer.Instance.ResetCheckEnvironment(); // as a new start of the game: the next account's level is taken as it is
	}

	/// <summary>
	/// Null when the box is hidden, so an assertion against a message fails when no box shows
	/// rather than matching empty text.
	/// </summary>
	static string Shown(string box = "UIMessageBox")
	{
		UIMessageBox b = GameObject.Find("UIPanelOpenManager/" + box).GetComponent<UIMessageBox>();
		return b.checkShow() ? b.messageLabel.text : null;
	}

	/// <summary>
	/// Every active label as "name: text", one per line. The quest test matches this exact format
	/// with Assert.Contains, so changing the separator or the newline breaks it.
	/// </summary>
	static string Dump()
	{
		var sb = new StringBuilder();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			UILabel l = go.GetComponent<UILabel>();
			if (l != null && go.activeInHierarchy) sb.Append(go.name).Append(": ").Append(l.text).Append('\n');
		}
		return sb.ToString();
	}

	/// <summary>
	/// Throws a NullReferenceException when nothing active is at the path, because GameObject.Find
	/// then returns null.
	/// </summary>
	static T Find<T>(string path) where T : Component { return GameObject.Find("UIPanelOpenManager/" + path).GetComponent<T>(); }

	static UIPanelOpenManager.panelOpenState State { get { return UIPanelOpenManager.getPanelOpenState(); } }

	/// <summary>
	/// GameObject.Find skips inactive objects, so this is false both for a missing path and for one
	/// that is only hidden.
	/// </summary>
	static bool Open(string path) { return GameObject.Find("UIPanelOpenManager/" + path) != null; }

	/// <summary>
	/// Reply() follows every OK, whether or not that OK sent a request.
	/// </summary>
	void Ok(string box = "UIMessageBox") { Find<UIMessageBox>(box).onOkButtonClick(); Reply(); }

	/// <summary>
	/// Expected numbers go through the game's own formatter, so a change of number format doesn't
	/// break these comparisons.
	/// </summary>
	static string Points(int n) { return CartonUnityHelper.SeperatedPointString(n); }

	// a run as the server sees it: start_game then end_game with that score and gold
	void Run(int difficulty, int score, int gold, int level = 0)
	{
		// Only the server's gold changes here; a caller that needs the lobby to see the run's gold
		// adds the same amount to PlayerBaseInformationManager.Instance.gold itself.
		string key = Post("start_game", "{\"data\":[[0," + difficulty + "," + level + "],[],1]}").GetProperty("stage_key").GetString();
		Post("stage_clear", "{\"data\":[\"" + key + "\",0," + difficulty + "," + level + ",0,0]}"); // the last level opens the next difficulty
		// A result of 0 means the run was accepted; failures come back as other codes, such as the
		// 20020 after a run that was left midway.
		Assert.Equal(0, Post("end_game", "{\"stage_data\":[" + score + "," + gold + ",0],\"stage_string\":\"" + key + "\"}").GetProperty("result").GetInt32());
	}

	[Fact]
	public void HeaderNoticesPanelsEquipmentAndStorageSlots()
	{
		LobbyScene lobby = Enter();
		JsonElement user = Post("load_user_info");
		Assert.True(FramesUntil(() => Text("UIPanelOpenManager/Header/Gold") == Points(user.GetProperty("gold").GetInt32())), Dump());
		Assert.Equal(Points(user.GetProperty("cash").GetInt32()), Text("UIPanelOpenManager/Header/Cash"));
		Assert.Contains("Attendance day 1: 1000 gold", Text("UIPanelOpenManager/LobbyPanel/Notice")); // the server's notice
		Assert.True(Open("UIMessageBoxImage/Panel")); // and the local notice, once in 6 h
		Find<UIMessageBox>("UIMessageBoxImage").onCancelButtonClick();

		// equipment opens; cleared, then left: save_user empties the slots; auto-equip puts the weapon back
		int weapon = user.GetProperty("weapon_slots")[0].GetInt32();
		Find<UIPanelOpen>("LobbyPanel/EquipmentButton").OnClick();
		Assert.Equal(UIPanelOpenManager.panelOpenState.equipment, State);
		Assert.Equal(Localization.Get("ITEM_NAME_1000"), Text("UIPanelOpenManager/EquipmentPanel/WeaponSlot0"));
		lobby.OnEquipClearButtonClick();
		lobby.OnBackButtonClick();
		Reply();
		Assert.Equal(UIPanelOpenManager.panelOpenState.lobby, State);
		Assert.Equal(0, Post("load_user_info").GetProperty("weapon_slots")[0].GetInt32());
		Find<UIPanelOpen>("LobbyPanel/EquipmentButton").OnClick();
		lobby.OnEquipAutoSettingButtonClick();
		Assert.Equal(Localization.Get("ITEM_NAME_1000"), Text("UIPanelOpenManager/EquipmentPanel/WeaponSlot0"));
		GameObject.Find("UIPanelOpenManager/EquipmentPanel/WeaponSlot0").SendMessage("OnClick"); // its menu: the weapon's card
		Assert.Equal(UIPanelOpenManager.panelOpenState.equipmentItemMenu, State);
		Assert.Equal("8", Text("UIPanelOpenManager/UIInventoryItemMenu/WeaponMenu/Attack")); // WeaponBaseInfoData 1000, grade 1
		UIInventoryItemMenu.Instance.Hide();
		lobby.OnBackButtonClick();
		Reply();
		Assert.Equal(weapon, Post("load_user_info").GetProperty("weapon_slots")[0].GetInt32());

		// the storage: two expansions at 5 cash each, then too little cash: the add-cash box, nothing sent
		for (int i = 1; i <= 2; i++)
		{
			lobby.onAddStorageSlotButtonClick();
			Assert.Equal(string.Format(Localization.Get(LocalizationTag.SERVER_MESSAGE_20003), Constants.COUNT_ADDINVENSLOT), Shown("UIMessageBoxIconAmount"));
			Ok("UIMessageBoxIconAmount");
			// Storage starts at 20 slots, and each expansion adds 5: 25, then 30.
			Assert.Equal(20 + 5 * i, Post("load_inventory").GetProperty("max_count").GetInt32());
		}
		// Two expansions of 5 each use up the account's 10 cash.
		Assert.Equal(0, PlayerBaseInformationManager.Instance.cash);
		lobby.onAddStorageSlotButtonClick();
		Ok("UIMessageBoxIconAmount");
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20004), Shown());
		// Still 30: the third expansion was refused on the client.
		Assert.Equal(30, Post("load_inventory").GetProperty("max_count").GetInt32());
	}

	[Fact]
	public void ArtifactSlotBoostersRandomItemAndTheStartOfAStage()
	{
		LobbyScene lobby = Enter();
		// the artifact slot 2 costs 50000 gold: refused on the gold, then bought once a run earned it
		Find<UIPanelOpen>("LobbyPanel/EquipmentButton").OnClick();
		GameObject.Find("UIPanelOpenManager/EquipmentPanel/ArtifactSlot1/ArtifactLock1").SendMessage("OnClick");
		Ok("UIMessageBoxIconAmount");
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20000), Shown());
		Find<UIMessageBox>("UIMessageBox").onCancelButtonClick();
		Run(0, 0, 60000);
		// Mirrors the gold the run gave on the server, so the client's check for 50000 passes.
		PlayerBaseInformationManager.Instance.gold += 60000;
		GameObject.Find("UIPanelOpenManager/EquipmentPanel/ArtifactSlot1/ArtifactLock1").SendMessage("OnClick");
		Ok("UIMessageBoxIconAmount");
		JsonElement user = Post("load_user_info");
		// 0 marks the slot as bought and empty; -1 is a sealed slot.
		Assert.Equal(0, user.GetProperty("artifact_slots")[1].GetInt32());
		// After the purchase, the client takes its gold from the server's reply.
		Assert.Equal(user.GetProperty("gold").GetInt32(), PlayerBaseInformationManager.Instance.gold);
		lobby.OnBackButtonClick();
		Reply();

		// play, scenario, the ready panel; hard is locked and refused by the server
		Find<UIPanelOpen>("LobbyPanel/PlayButton").OnClick();
		FindObjectOfType<UILobbyGameReady>().StageTypeScenarioModeButtonClick();
		Assert.Equal(UIPanelOpenManager.panelOpenState.readyGame, State);
		Assert.True(Open("ReadyPanel/StartHard/Lock"));
		Assert.False(Open("ReadyPanel/StartEasy/Lock"));
		GameObject.Find("UIPanelOpenManager/ReadyPanel/StartHard").SendMessage("OnClick");
		Reply();
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20019), Shown());
		Assert.False(Open("UIMessageBox/Panel/CancelButton")); // OK only: the player stays at the ready panel
		Ok();
		Assert.Equal(UIPanelOpenManager.panelOpenState.readyGame, State);

		// the random lobby item is paid for and drawn; a booster is held back in gold, then paid by start_game
		int gold = Post("load_user_info").GetProperty("gold").GetInt32();
		FindObjectOfType<UIRandomLobbyItem>().OnRandomLobbyItemButtonClick();
		Reply();
		Assert.Equal(gold - 500, Post("load_user_info").GetProperty("gold").GetInt32());
		Assert.InRange(PlayerStatusManager.Instance.randomLobbyItemIndex, 0, 4);
		Assert.NotEqual("", Text("UIPanelOpenManager/ReadyPanel/UIRandomLobbyItem"));
		GameObject booster = GameObject.Find("UIPanelOpenManager/ReadyPanel/UILobbyItemListMananger/Booster0").transform.GetChild(0).gameObject;
		booster.SendMessage("OnClick");
		Assert.True(PlayerStatusManager.Instance.purchasedLobbyItems[0]);
		// The booster's 2000 is taken only from the local gold; the server charges it at
		// start_game.
		Assert.Equal(gold - 500 - 2000, PlayerBaseInformationManager.Instance.gold);

		// easy starts: AP and the booster's gold taken, the stage key kept, LoadPage loads
		int ap = Post("load_user_info").GetProperty("ap").GetInt32();
		GameObject.Find("UIPanelOpenManager/ReadyPanel/StartEasy").SendMessage("OnClick");
		Assert.True(FramesUntil(() => Application.loadedLevelName == "LoadPage", 3000), log.ToString());
		user = Post("load_user_info");
		// Starting a stage costs one AP.
		Assert.Equal(ap - 1, user.GetProperty("ap").GetInt32());
		Assert.Equal(gold - 500 - 2000, user.GetProperty("gold").GetInt32());
		Assert.NotEmpty(PlayerBaseInformationManager.Instance.currentStageInfo.stageKey);
	}

	[Fact]
	public void TheRandomItemBoughtWithABoosterCheckedLeavesTheHeldBackGoldOutOfTheHeader()
	{
		Enter();
		Find<UIPanelOpen>("LobbyPanel/PlayButton").OnClick();
		FindObjectOfType<UILobbyGameReady>().StageTypeScenarioModeButtonClick();
		Frames(2); // the boosters are laid out
		int gold = Post("load_user_info").GetProperty("gold").GetInt32();
		GameObject.Find("UIPanelOpenManager/ReadyPanel/UILobbyItemListMananger/Booster2").transform.GetChild(0).gameObject.SendMessage("OnClick"); // 1000 held back
		FindObjectOfType<UIRandomLobbyItem>().OnRandomLobbyItemButtonClick(); // 500
		Reply();
		Assert.Equal(gold - 500, Post("load_user_info").GetProperty("gold").GetInt32());
		// Local gold is below the server's by the 1000 held for the booster.
		Assert.Equal(gold - 1000 - 500, PlayerBaseInformationManager.Instance.gold);
		// The header shows the local gold, held booster included, not the server's figure.
		Assert.True(FramesUntil(() => Text("UIPanelOpenManager/Header/Gold") == Points(gold - 1000 - 500)), Dump());
	}

	[Fact]
	public void TwoDrawsFromTheEquipmentShopTheSecondFromTheResultScreen()
	{
		Enter();
		// the lobby's button opens the equipment shop; its premium weapon draw costs 30 cash, 10 held: the add-cash box
		Find<UIPanelOpen>("LobbyPanel/ShopEquipmentButton").OnClick();
		Frames(2);
		Assert.Equal(UIPanelOpenManager.panelOpenState.shopEquipment, State);
		Assert.Equal(Localization.Get("SHOP_NAME_102"), Text("UIPanelOpenManager/EquipmentShopPanel/1"));
		GameObject.Find("UIPanelOpenManager/EquipmentShopPanel/1").SendMessage("OnClick");
		Ok("UIMessageBoxIconAmount");
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20004), Shown());
		// The trailing space keeps user 1 from matching the log lines of user 12; server.Output is
		// the server's whole log, shared by every test in this class.
		Assert.DoesNotContain("buy_item user " + UserId + " ", server.Output);
		Find<UIMessageBox>("UIMessageBox").onCancelButtonClick();
		string payload = Post("request_payload").GetProperty("payload").GetString();
		// The payload from request_payload goes back with the purchase, and the order id carries
		// the user id so each account's order is distinct. The cash reply is copied locally, since
		// the client doesn't reload it.
		PlayerBaseInformationManager.Instance.cash = Post("add_cash", "{\"order_id\":\"o" + UserId + "\",\"sku_id\":\"SHOP_NAME_302\",\"token\":\"t\",\"pl\":\"" + payload + "\"}").GetProperty("cash").GetInt32();
		GameObject.Find("UIPanelOpenManager/EquipmentShopPanel/1").SendMessage("OnClick");
		Ok("UIMessageBoxIconAmount");
		Assert.True(Open("UIShopRandomEquipResult/Panel"));
		// The drawn weapon is appended at the end of the inventory.
		InventoryGameItem first = PlayerBaseInformationManager.Instance.inventoryList[^1];
		Assert.Equal(Localization.Get(ItemContainer.Instance._itemTable[first.index]._name), first.name);
		Assert.Equal(string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_GAIN_WEAPON_DESCRIPTION), first.grade, first.name), Text("UIPanelOpenManager/UIShopRandomEquipResult/Panel/ItemInfo"));
		FindObjectOfType<UIShopRandomEquipResult>().OnContinueDrawButtonClick(); // 103, 27 cash
		Reply();
		// Cash is 120 after the top-up, then 30 for the first draw and 27 for the second: 63.
		Assert.Equal(120 - 30 - 27, Post("load_user_info").GetProperty("cash").GetInt32());
		// One starting item and two draws.
		Assert.Equal(3, Post("load_inventory").GetProperty("items").GetArrayLength());
		FindObjectOfType<UIShopRandomEquipResult>().OnOkButtonClick();
	}

	[Fact]
	public void TheSlideShowsAnUnownedCharacterWhichIsBoughtThenLevelledUp()
	{
		Enter();
		GameObject slide = GameObject.Find("UIPanelOpenManager/UICharacterListManager");
		// A drag of 80 to the left, then the release, moves the slide on by one character.
		slide.SendMessage("OnDrag", new Vector2(-80, 0));
		slide.SendMessage("OnPress", false);
		Assert.Equal("2 / 6", Text("UIPanelOpenManager/UICharacterListManager"));
		Assert.Equal(Localization.Get(CharacterXml.getItems()[2].name), Text("UIPanelOpenManager/UIPlayerStatus/Name"));
		Assert.Equal(2, PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.freePlayCharId));
		Assert.Equal("5,000 GOLD", Text("UIPanelOpenManager/UIPlayerStatus/Price"));
		Assert.True(Open("UIPlayerStatus/FreePlayButton"));

		// 5000 gold, 2000 held: the add-gold box, nothing sent; bought once a run earned it
		int gold = Post("load_user_info").GetProperty("gold").GetInt32();
		GameObject.Find("UIPanelOpenManager/UIPlayerStatus/BuyButton").SendMessage("OnClick");
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20000), Shown());
		Assert.False(Sent("buy_character"));
		Find<UIMessageBox>("UIMessageBox").onCancelButtonClick();
		Run(0, 0, 10000);
		PlayerBaseInformationManager.Instance.gold += 10000;
		GameObject.Find("UIPanelOpenManager/UIPlayerStatus/BuyButton").SendMessage("OnClick");
		Reply();
		JsonElement user = Post("load_user_info");
		// Each entry is [character id, level]; character 2 joins at level 1.
		Assert.Equal("[[1,1],[2,1]]", user.GetProperty("characters").GetRawText());
		// 10000 from the run, less the 5000 price.
		Assert.Equal(gold + 10000 - 5000, user.GetProperty("gold").GetInt32());
		Assert.Equal(user.GetProperty("gold").GetInt32(), PlayerBaseInformationManager.Instance.gold);
		Assert.True(PlayerStatusManager.Instance.lobbyCharacterBuyStates[2]);
		Assert.Equal(2, PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId));
		Assert.Equal("", Text("UIPanelOpenManager/UIPlayerStatus/Price"));
		Assert.False(Open("UIPlayerStatus/BuyButton") || Open("UIPlayerStatus/FreePlayButton"));

		// level 1 to 2 of grade 1: 500 gold (CharacterLevelUpPrice); the status shows level 2's HP and attack
		GameObject.Find("UIPanelOpenManager/UIPlayerStatus/CharacterLevelupButton").SendMessage("OnClick");
		Reply();
		user = Post("load_user_info");
		Assert.Equal("[[1,1],[2,2]]", user.GetProperty("characters").GetRawText());
		// Level 2 costs a further 500.
		Assert.Equal(gold + 10000 - 5000 - 500, user.GetProperty("gold").GetInt32());
		Assert.Equal("Lv.2", Text("UIPanelOpenManager/UIPlayerStatus/Level"));
		Assert.Equal(Points(CharacterLevelUpXml.getCharacterLevelUp(2, 2).healthPoint), Text("UIPanelOpenManager/UIPlayerStatus/HP"));
		Assert.Equal(Points(CharacterLevelUpXml.getCharacterLevelUp(2, 2).attackPower), Text("UIPanelOpenManager/UIPlayerStatus/Attack"));
	}

	[Fact]
	public void LevelUpCompoundAndSellTakeTheItemsAndChangeTheGold()
	{
		Enter();
		// the server side: gold by a run, two weapon draws (101) and artifact draws (201) till two of grade 1 (the shop
		// screen is not this test's); then a restart, which loads them
		Func<List<int[]>> items = () => Post("load_inventory").GetProperty("items").EnumerateArray().Select(x => x.EnumerateArray().Select(v => v.GetInt32()).ToArray()).ToList();
		Run(0, 0, 200000);
		Post("buy_item", "{\"buy_index\":101}");
		Post("buy_item", "{\"buy_index\":101}");
		// Stops after 15 draws even if two grade-1 artifacts haven't appeared; the pair chosen
		// later assumes two were found.
		for (int i = 0; i < 15 && items().Count(x => x[0] == 2 && x[3] == 1) < 2; i++) Post("buy_item", "{\"buy_index\":201}");
		// The client loads its inventory at log-in, so the items bought through the server show up
		// only after this restart.
		PlayerLoop.LoadScene("Start");
		Frames(70);
		GameObject.Find("StartScene").SendMessage("OnStartGameButtonClick");
		Assert.True(FramesUntil(() => Application.loadedLevelName == "Lobby", 3000), log.ToString());
		Reply();
		LobbyScene lobby = FindObjectOfType<LobbyScene>();
		Transform storage = null;
		// Clicks the first `count` active icons that match; count drops only on a match, so icons
		// that don't match are passed over.
		Action<Predicate<InventoryGameItem>, int> pick = (which, count) =>
		{
			for (int i = 0; i < storage.childCount && count > 0; i++)
			{
				GameObject icon = storage.GetChild(i).gameObject;
				if (icon.activeSelf && which(icon.GetComponent<UIOnPressShowTooltip>().item) && count-- > 0) icon.SendMessage("OnClick");
			}
		};

		// the equipped weapon's menu opens its level-up; refused with no material, then with too little gold
		int gold = Post("load_user_info").GetProperty("gold").GetInt32();
		Find<UIPanelOpen>("LobbyPanel/EquipmentButton").OnClick();
		storage = GameObject.Find("UIPanelOpenManager/EquipmentPanel/Storage").transform;
		GameObject.Find("UIPanelOpenManager/EquipmentPanel/WeaponSlot0").SendMessage("OnClick");
		int target = UIInventoryItemMenu.Instance.selectedItemUid;
		lobby.OnOpenWeaponLevelupWithOneButtonClick();
		GameObject levelup = GameObject.Find("UIPanelOpenManager/UIInventoryWeaponLevelup/LevelupNowButton");
		levelup.SendMessage("OnClick");
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_SELECT_WEAPON_MATERIAL), Shown());
		Ok();
		List<InventoryGameItem> weapons = storage.GetComponentsInChildren<UIOnPressShowTooltip>().Select(x => x.item).Where(x => x.currentType == ItemType.weapon).Take(2).ToList();
		pick(x => weapons.Contains(x), 2);
		int exp = weapons.Sum(x => EquipStoreContainer.Instance.getFeedExp(x.currentType, x.grade));
		// Two materials at 100 gold each need 200; 199 is one short, so the client refuses before
		// it sends anything.
		PlayerBaseInformationManager.Instance.gold = 199;
		levelup.SendMessage("OnClick");
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20000), Shown());
		Find<UIMessageBox>("UIMessageBox").onCancelButtonClick();
		Assert.False(Sent("levelup_item"));
		PlayerBaseInformationManager.Instance.gold = gold;
		levelup.SendMessage("OnClick"); // 100 gold a material at level 1
		Reply();
		List<int[]> now = items();
		Assert.Equal(exp, now.Find(x => x[1] == target)[5]);
		Assert.DoesNotContain(now, x => weapons.Exists(w => w.uid == x[1]));
		Assert.Equal(exp, UIInventory.Instance.GetEquipmentItemByUid(target).exp);
		// The target's exp before and after is the same, because the materials have already been
		// spent.
		Assert.Equal(string.Format("{0} > {0}", exp), Text("UIPanelOpenManager/UIInventoryWeaponLevelup/Exp"));
		Assert.Equal(gold - 200, Post("load_user_info").GetProperty("gold").GetInt32());
		Assert.Equal(gold - 200, PlayerBaseInformationManager.Instance.gold);

		// compound: two artifacts of grade 1 (level max 1) make one of grade 2 for 2000 gold; refused with fewer
		lobby.OnBackButtonClick();
		lobby.OnOpenWeaponCompoundButtonClick();
		GameObject compound = GameObject.Find("UIPanelOpenManager/UIInventoryWeaponCompound/CompoundNowButton");
		compound.SendMessage("OnClick");
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_LACK_ITEM), Shown());
		Ok();
		Assert.False(Sent("compound_item"));
		// Taken from the list read after the level-up, so neither artifact was used up as
		// material.
		List<int[]> pair = now.Where(x => x[0] == 2 && x[3] == 1).Take(2).ToList();
		pick(x => x.uid == pair[0][1] || x.uid == pair[1][1], 2);
		compound.SendMessage("OnClick");
		Reply();
		now = items();
		// The compound's result is appended last in the server's list.
		int[] made = now[now.Count - 1];
		Assert.DoesNotContain(now, x => x[1] == pair[0][1] || x[1] == pair[1][1]);
		Assert.Equal(new[] { 2, 2 }, new[] { made[0], made[3] });
		// The new artifact keeps the item index of one of the two used.
		Assert.Contains(made[2], new[] { pair[0][2], pair[1][2] });
		Assert.Equal(gold - 200 - 2000, PlayerBaseInformationManager.Instance.gold);
		Assert.Equal(now.Count, PlayerBaseInformationManager.Instance.inventoryList.Count);

		// selling: nothing chosen is refused; the new artifact sells for 600 (grade 2)
		lobby.OnBackButtonClick();
		lobby.OnOpenSellingButtonClick();
		GameObject sell = GameObject.Find("UIPanelOpenManager/UIInventorySelling/SellNowButton");
		sell.SendMessage("OnClick");
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_LACK_ITEM), Shown());
		Ok();
		Assert.False(Sent("sell_item"));
		pick(x => x.uid == made[1], 1);
		Assert.Equal("600", Text("UIPanelOpenManager/UIInventorySelling/Price"));
		sell.SendMessage("OnClick");
		Reply();
		Assert.DoesNotContain(items(), x => x[1] == made[1]);
		Assert.Equal(gold - 200 - 2000 + 600, Post("load_user_info").GetProperty("gold").GetInt32());
		Assert.Equal(gold - 200 - 2000 + 600, PlayerBaseInformationManager.Instance.gold);
		Assert.Equal("0", Text("UIPanelOpenManager/UIInventorySelling/Count"));
		Assert.Null(UIInventory.Instance.GetInventoryItemByUid(made[1]));
	}

	[Fact]
	public void TooLittleGoldOrCashOpensTheirShopsApIsBoughtWithCashAndGoldDraws()
	{
		Enter();
		// the weapon draw costs 3000 gold, 2000 held: the add-gold box, nothing sent; its yes opens the gold shop
		Find<UIPanelOpen>("LobbyPanel/ShopEquipmentButton").OnClick();
		Frames(2);
		GameObject.Find("UIPanelOpenManager/EquipmentShopPanel/0").SendMessage("OnClick");
		Ok("UIMessageBoxIconAmount");
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20000), Shown());
		Ok();
		Frames(2);
		Assert.Equal(UIPanelOpenManager.panelOpenState.shopGold, State);
		Assert.Equal(Localization.Get("SHOP_NAME_402"), Text("UIPanelOpenManager/GoldShopPanel/1"));
		Assert.Equal("50", Text("UIPanelOpenManager/GoldShopPanel/1/Price"));
		Assert.Equal("x 60,000", Text("UIPanelOpenManager/GoldShopPanel/1/Amount"));
		Assert.Equal(Localization.Get("SHOP_DESCRIPTION_402"), Text("UIPanelOpenManager/GoldShopPanel/1/Description"));
		// 60000 gold for 50 cash, 10 held: the add-cash box, nothing sent; its yes opens the cash shop, priced in won
		GameObject.Find("UIPanelOpenManager/GoldShopPanel/1").SendMessage("OnClick");
		Ok("UIMessageBoxIconAmount");
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20004), Shown());
		Ok();
		Frames(2);
		Assert.Equal(UIPanelOpenManager.panelOpenState.shopCash, State);
		Assert.Equal("\u20a93,300", Text("UIPanelOpenManager/CashShopPanel/0/Price"));
		Assert.DoesNotContain("buy_item user " + UserId + " ", server.Output);

		// 5 AP for 5 cash: the header shows the AP and cash the server holds
		Find<UIPanelOpen>("Header/AddApButton").OnClick();
		Frames(2);
		GameObject.Find("UIPanelOpenManager/ApShopPanel/0").SendMessage("OnClick");
		Ok("UIMessageBoxIconAmount");
		JsonElement user = Post("load_user_info");
		// The account's 10 AP plus the 5 bought.
		Assert.Equal(15, user.GetProperty("ap").GetInt32());
		Assert.Equal("15", Text("UIPanelOpenManager/Header/AP"));
		Assert.False(Open("UIShopRandomEquipResult/Panel")); // AP is no item: no draw result
		Assert.True(FramesUntil(() => Text("UIPanelOpenManager/Header/Cash") == Points(user.GetProperty("cash").GetInt32())), Dump());

		// with the gold of a run the weapon draw is bought: its weapon in the result box, which has no draw again for gold
		Run(0, 0, 1000);
		PlayerBaseInformationManager.Instance.gold += 1000;
		Find<UIPanelOpen>("Header/HomeButton").OnClick();
		Find<UIPanelOpen>("LobbyPanel/ShopEquipmentButton").OnClick();
		Frames(2);
		GameObject.Find("UIPanelOpenManager/EquipmentShopPanel/0").SendMessage("OnClick");
		Ok("UIMessageBoxIconAmount");
		Assert.True(Open("UIShopRandomEquipResult/Panel"));
		Assert.False(Open("UIShopRandomEquipResult/Panel/ContinueDrawButton"));
		Assert.Equal(string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_GAIN_WEAPON_DESCRIPTION), PlayerBaseInformationManager.Instance.inventoryList[^1].grade, PlayerBaseInformationManager.Instance.inventoryList[^1].name), Text("UIPanelOpenManager/UIShopRandomEquipResult/Panel/ItemInfo"));
		Assert.True(FramesUntil(() => Text("UIPanelOpenManager/Header/Gold") == "0"), Dump());
		// One starting item and the drawn weapon.
		Assert.Equal(2, Post("load_inventory").GetProperty("items").GetArrayLength());
	}

	[Fact]
	public void TheWeeklyRankingPerDifficultyWithNoRecord()
	{
		Enter();
		Assert.Equal("[i]NO RECORD[/i]", Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Score"));
		int me = UserId;
		for (int i = 0; i < 3; i++) // three better players
		{
			// Each new account gets its own USER_ID, so the runs below are posted under it; the
			// real user is restored after the loop.
			PlayerBaseInformationManager.Instance.USER_ID = Post("create_account", "{\"user_name\":\"R" + names + "x" + i + "\"}").GetProperty("user_id").GetInt32();
			Run(0, 900000 + i, 0);
		}
		PlayerBaseInformationManager.Instance.USER_ID = me;
		Run(0, 50000, 0, 4); // above the other tests' runs in this server (the reward test's 12345)
		Run(1, 30000, 0);
		PlayerLoop.LoadScene("Lobby"); // the total tab, loaded again
		Reply();
		// Three scores of 900000 and more are ahead, so the player is 4th; the total is 50000 +
		// 30000 = 80000.
		Assert.Equal("4", Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Rank"));
		Assert.Equal(Points(80000), Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Score"));
		UIRankingListManager ranking = FindObjectOfType<UIRankingListManager>();
		ranking.RightSelectButtonClick(); // easy
		Reply();
		Assert.Equal("4", Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Rank"));
		Assert.Equal(Points(50000), Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Score"));
		// The best of the three is 900000 + 2, from the last loop pass.
		Assert.Equal(900002, ranking.items[0].score);
		ranking.RightSelectButtonClick(); // normal: first of one
		Reply();
		Assert.Equal(Points(30000), Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Score"));
		ranking.RightSelectButtonClick(); // hard: none
		Reply();
		Assert.Equal("-", Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Rank"));
		Assert.Equal("[i]NO RECORD[/i]", Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Score"));

		// a quick double tap on the arrow, each tab already loaded: one set of rows, that of the tab shown
		ranking.RightSelectButtonClick(); // total
		Frames(2);
		ranking.RightSelectButtonClick(); // easy, then normal in the same frame
		ranking.RightSelectButtonClick();
		Frames(3);
		Assert.Equal(Points(30000), Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Score"));
		// Rows are capped at 12; more than that means a second set of rows from another tab was
		// left behind.
		Assert.Equal(Math.Min(ranking.items.Count, 12), ranking.transform.childCount);

		// the arrow tapped again while a tab's ranking is on its way: each tab keeps its own reply
		PlayerLoop.LoadScene("Lobby");
		Reply();
		ranking = FindObjectOfType<UIRankingListManager>();
		ranking.RightSelectButtonClick(); // easy, then normal in the same frame
		ranking.RightSelectButtonClick();
		Reply();
		Assert.Equal(Points(30000), Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Score"));
		ranking.LeftSelectButtonClick();
		Assert.Equal(Points(50000), Text("UIPanelOpenManager/LobbyPanel/Ranking/MyRanking/Score"));
		Assert.Equal(900002, ranking.items[0].score);
	}

	[Fact]
	public void TheAttendanceBoardOnANewDayAndNotAfterQuittingARun()
	{
		Enter();
		Assert.True(Open("UIAttendanceBoardListBox/Panel"));
		Assert.Equal("Day 1", Text("UIPanelOpenManager/UIAttendanceBoardListBox/Panel/Title"));
		Assert.Equal(1, PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.attendanceDay));

		// back from a run left midway: exit_game; the same day's board stays shut, the day kept, the run closed
		string key = Post("start_game", "{\"data\":[[0,0,0],[],1]}").GetProperty("stage_key").GetString();
		// This load state makes the lobby treat the load as a return from a run that was quit, not
		// as a fresh entry.
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.exitGame);
		PlayerLoop.LoadScene("Lobby");
		Reply();
		Assert.Equal(UIPanelOpenManager.panelOpenState.lobby, State);
		Assert.False(Open("UIAttendanceBoardListBox/Panel"));
		Assert.Equal(1, PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.attendanceDay));
		// The run stays open after exit_game is skipped by nothing here; ending it now is refused
		// with 20020, which shows the server had already closed it.
		Assert.Equal(20020, Post("end_game", "{\"stage_data\":[1,1,0],\"stage_string\":\"" + key + "\"}").GetProperty("result").GetInt32());

		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.lobby);
		PlayerLoop.LoadScene("Lobby"); // the lobby again, the same day: load_event, no board
		Reply();
		Assert.False(Open("UIAttendanceBoardListBox/Panel"), Dump());

		// the 30th day, a multiple of the board's 15 days, under a UI root scaled as on a phone: each day stamped, the
		// cells on their grid in the board
		GameObject.Find("UIPanelOpenManager").transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		UIAttendanceBoardListBox board = FindObjectOfType<UIAttendanceBoardListBox>();
		// 30 is a whole multiple of 15, so the board shows the last row of a full cycle and every
		// day is stamped.
		board.day = 30;
		board.Show(true);
		Transform days = GameObject.Find("UIPanelOpenManager/UIAttendanceBoardListBox/Panel/Days").transform;
		Assert.Equal(15, days.childCount);
		for (int i = 0; i < days.childCount; i++) Assert.True(days.GetChild(i).GetComponent<UIAttendanceBoardListItem>().stamp.activeSelf, "day " + (i + 1));
		Assert.Equal(new Vector3(-220, 190, 0), days.GetChild(0).localPosition);
		Assert.Equal(new Vector3(-110, 30, 0), days.GetChild(6).localPosition);
	}

	[Fact]
	public void AReadyQuestGivesItsRewardOnceAndMovesToItsNextStep()
	{
		Recorder.In.ProgressQuestList.Clear(); // as at a start of the game: no quests of an earlier test's account
		Enter();
		QuestStepElement step = QuestContainer.Instance.GetQuestStepElement(100001, 1);
		SceneManager.LoadStageInfo(new StageLevelInfo { _type = StageType.normal, _difficulty = StageDifficulty.easy, _level = 0 });
		Recorder.In.setStageLevelInfo();
		// Kills equal to the step's target make step 1 ready to claim.
		for (int i = 0; i < step._value; i++) Recorder.In.Kill(QuestKillType.Total);
		PlayerLoop.LoadScene("Lobby");
		Reply();
		Assert.Equal(step._value, Post("load_quest_info").GetProperty("quests")[0][2].GetInt32()); // the kills, by update_quest
		Assert.Equal(Localization.Get(step._titleId), Text("UIPanelOpenManager/UIAchievementCompleteBox/Panel/Title"));
		Assert.True(Open("LobbyPanel/QuestButton/New")); // the update_quest reply lit the quest badge
		Find<UIPanelOpen>("LobbyPanel/QuestButton").OnClick();
		Frames(2);
		Assert.Equal(UIPanelOpenManager.panelOpenState.quest, State);
		Assert.Contains("0: " + Localization.Get(step._titleId) + "\nProgress: " + step._value + " / " + step._value + "\n", Dump());
		int gold = PlayerBaseInformationManager.Instance.gold;
		GameObject.Find("UIPanelOpenManager/UIAchievementListManager/0/RewardButton").SendMessage("OnClick");
		Reply();
		Assert.True(FramesUntil(() => Text("UIPanelOpenManager/Header/Gold") == Points(gold + step._rewardCount)), Dump()); // etc 1: gold
		Assert.Equal("x " + Points(step._rewardCount), Text("UIPanelOpenManager/UIReceiveItemBox/Panel/0"));
		// A quest row is [id, step, progress]: the reward moved it to step 2 and left the kills as
		// they were.
		Assert.Equal(new[] { 100001, 2, step._value }, Post("load_quest_info").GetProperty("quests")[0].EnumerateArray().Select(x => x.GetInt32()));
		Assert.Contains("0: " + Localization.Get(step._titleId) + "\nProgress: " + step._value + " / " + QuestContainer.Instance.GetQuestStepElement(100001, 2)._value + "\n", Dump());
		Assert.False(Open("UIAchievementListManager/0/RewardReady"));
		GameObject.Find("UIPanelOpenManager/UIAchievementListManager/0/RewardButton").SendMessage("OnClick"); // not ready: nothing sent
		Frames(10);
		// The second tap sent nothing, so the log holds exactly one reward request for this user.
		Assert.Single(Regex.Matches(server.output.ToString(), "request_quest_reward user " + UserId + " "));
		FindObjectOfType<LobbyScene>().OnBackButtonClick();
		Assert.False(Open("LobbyPanel/QuestButton/New"));

		// the server's checks: no such quest, a step not reached, a quest past its last step
		Assert.Equal(20037, Post("request_quest_reward", "{\"quest_id\":1}").GetProperty("result").GetInt32());
		Assert.Equal(20038, Post("request_quest_reward", "{\"quest_id\":100001}").GetProperty("result").GetInt32());
		Post("update_quest", "{\"count\":1,\"value\":[100004,10]}");
		// Pushed to 10, quest 100004 pays two steps; the third request is past its last step.
		Assert.Equal(new[] { 0, 0, 20039 }, new[] { 1, 2, 3 }.Select(x => Post("request_quest_reward", "{\"quest_id\":100004}").GetProperty("result").GetInt32()));
	}

	[Fact]
	public void ARunsItemThatDoesNotFitArrivesByPostAndIsReceivedIntoTheStorage()
	{
		Enter();
		Run(0, 0, 60000);
		// The account starts with one item, and 19 more fill the 20 slots; 19 draws at 3000 use
		// 57000 of the run's 60000 gold.
		for (int i = 0; i < 19; i++) Post("buy_item", "{\"buy_index\":101}"); // the storage full, 20 of 20
		JsonElement posts;
		// Runs repeat until one of them drops an item that can't fit and goes to the post instead.
		while ((posts = Post("load_postal").GetProperty("posts")).GetArrayLength() == 0) // runs until one's item does not fit
		{
			Post("process_ad");
			Run(0, 100, 0);
		}
		// Fields as used below: post[0] is the post id sent to receive_postal, post[4] the item's
		// uid and post[5] its index in the item table.
		int[] post = posts[0].EnumerateArray().Select(x => x.GetInt32()).ToArray();
		string name = Localization.Get(ItemContainer.Instance._itemTable[post[5]]._name);
		PlayerLoop.LoadScene("Start"); // the next log-in loads it
		Frames(70);
		GameObject.Find("StartScene").SendMessage("OnStartGameButtonClick");
		Assert.True(FramesUntil(() => Application.loadedLevelName == "Lobby", 3000), log.ToString());
		Reply();
		Assert.Equal("1", Text("UIPanelOpenManager/LobbyPanel/PostCount/Count"));
		GameObject.Find("UIPanelOpenManager/LobbyPanel/PostCount").SendMessage("OnClick");
		Frames(3);
		Assert.Equal(UIPanelOpenManager.panelOpenState.postBox, State);
		Assert.Equal(name, Text("UIPanelOpenManager/UIPostBoxListManager/0"));
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_REWARDBYPOST), Text("UIPanelOpenManager/UIPostBoxListManager/0/Text"));
		Assert.Equal(string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_LIMITDATE), 6, 23), Text("UIPanelOpenManager/UIPostBoxListManager/0/Time"));

		// pressed with the storage full: refused, the post kept; with room made, "receive all" takes it into the storage
		GameObject.Find("UIPanelOpenManager/UIPostBoxListManager/0").SendMessage("OnClick");
		Reply();
		Assert.Equal(Localization.Get(LocalizationTag.UI_MESSAGE_NOTENOUGHINVENTORY), Shown()); // SERVER_MESSAGE_20029's text too
		// The panel is hidden directly instead of pressing OK, so no extra request or Reply()
		// comes between this refusal and the next step.
		Find<UIMessageBox>("UIMessageBox").messageBoxPanel.gameObject.SetActive(false);
		Assert.Equal(1, Post("load_postal").GetProperty("posts").GetArrayLength());
		// One storage expansion makes room for the posted item, which gives the 21 items checked
		// below.
		Post("purchase_inventory");
		FindObjectOfType<UIPostBoxListManager>().OnReceiveAllButtonClick();
		Reply();
		Assert.Equal(name, Text("UIPanelOpenManager/UIReceiveItemBox/Panel/0"));
		Assert.Contains(PlayerBaseInformationManager.Instance.inventoryList, x => x.uid == post[4] && x.name == name);
		Assert.Equal(21, Post("load_inventory").GetProperty("items").GetArrayLength());
		Assert.Equal(0, Post("load_postal").GetProperty("posts").GetArrayLength());
		Assert.False(Open("UIPostBoxListManager/0"));
		Assert.False(FindObjectOfType<LobbyScene>().postCountViewer.countGroup.activeSelf);
		// An id that was already received and an id with no post give different result codes.
		Assert.Equal(20043, Post("receive_postal", "{\"post_ids\":[" + post[0] + "]}").GetProperty("result").GetInt32());
		Assert.Equal(20041, Post("receive_postal", "{\"post_ids\":[0]}").GetProperty("result").GetInt32());
	}

	[Fact]
	public void TheRewardAfterARunShowsWhatTheServerGaveAndTheLevelUp()
	{
		Enter();
		string key = Post("start_game", "{\"data\":[[0,0,0],[],1]}").GetProperty("stage_key").GetString();
		SceneManager.LoadStageInfo(new StageLevelInfo { _type = StageType.normal, _difficulty = StageDifficulty.easy, _level = 0 });
		PlayerBaseInformationManager.Instance.currentStageInfo.stageKey = key;
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameScore, new float[] { 12345f, 0f, 0f });
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.gameGold, 300);
		Add<ScoreManager>("ScoreManager"); // the run's, which the lobby reads after it is gone
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.reward);
		int items = Post("load_inventory").GetProperty("items").GetArrayLength();
		PlayerLoop.LoadScene("Lobby");
		Reply();
		Frames(60);
		Assert.True(UIPanelOpenManager.panelOpenState.reward == State, log.ToString());
		Assert.Equal("300", Text("UIPanelOpenManager/RewardPanel/Gold"));
		Assert.Equal("123", Text("UIPanelOpenManager/RewardPanel/Exp"));
		Assert.Equal(Points(12345), Text("UIPanelOpenManager/RewardPanel/TotalScore"));
		Assert.True(Open("RewardPanel/NewRecord"));
		JsonElement user = Post("load_user_info");
		Assert.Equal(123, user.GetProperty("exp").GetInt32());
		// the one item drawn from the stage's reward box: in the list, and in the inventory unless it was gold
		RewardItemInformation won = Find<UIRewardItemListManager>("RewardPanel/RewardList").items.Find(x => true);
		Assert.NotNull(won);
		// Gold rewards are of type etc and are added to gold, not to the inventory.
		Assert.Equal(won.item.currentType == ItemType.etc ? items : items + 1, Post("load_inventory").GetProperty("items").GetArrayLength());
		Assert.Equal(user.GetProperty("gold").GetInt32(), PlayerBaseInformationManager.Instance.gold);
		Assert.True(Open("UIUserLevelUpBox/Panel"), Dump()); // 123 exp: level 2
		Assert.Equal("2", Text("UIPanelOpenManager/UIUserLevelUpBox/Panel/Level"));

		FindObjectOfType<LobbyScene>().OnRewardPointOkButtonClick();
		Assert.Equal(UIPanelOpenManager.panelOpenState.lobby, State);
	}

	[Fact]
	public void OptionsAreKeptAcrossARestart()
	{
		Enter();
		Find<UIPanelOpen>("LobbyPanel/OptionButton").OnClick();
		Assert.Equal(UIPanelOpenManager.panelOpenState.option, State);
		UIOption option = FindObjectOfType<UIOption>();
		option.moveWeightSlider.value = 0.8f;
		option.bgmVolumeSlider.value = 0.25f;
		option.buttonPopupList.value = LocalizationTag.UI_MENU_DESCRIPTION_BUTTON_RIGHT.ToString();
		Assert.Equal("1.3", Text("UIPanelOpenManager/UIOption/MoveWeight"));
		Assert.Equal(Localization.Get(LocalizationTag.UI_MENU_DESCRIPTION_BUTTON_RIGHT), Text("UIPanelOpenManager/UIOption/ButtonSide"));
		FindObjectOfType<LobbyScene>().OnBackButtonClick();
		// SaveData is written to PlayerPrefs while the quit is handled, before the lines below
		// read it.
		PlayerLoop.Broadcast("OnApplicationQuit");

		string saved = PlayerPrefs.GetString("SaveData"); // a restart: only what was saved is left
		PlayerStatusManager.Instance.deleteAllData();
		PlayerBaseInformationManager.Instance.reset();
		PlayerPrefs.SetString("SaveData", saved);
		PlayerLoop.LoadScene("Start");
		Frames(70);
		GameObject.Find("StartScene").SendMessage("OnStartGameButtonClick");
		Assert.True(FramesUntil(() => Application.loadedLevelName == "Lobby", 3000), log.ToString());
		Reply();
		Find<UIPanelOpen>("LobbyPanel/OptionButton").OnClick();
		option = FindObjectOfType<UIOption>();
		// Compared to 3 decimal places, since the values come back from a save.
		Assert.Equal(0.8f, option.moveWeightSlider.value, 3);
		Assert.Equal(0.25f, option.bgmVolumeSlider.value, 3);
		// 1 is the right-side button layout chosen above.
		Assert.Equal(1, PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.optionButtonSelectionUI));
		Assert.Equal(Localization.Get(LocalizationTag.UI_MENU_DESCRIPTION_BUTTON_RIGHT), Text("UIPanelOpenManager/UIOption/ButtonSide"));
	}

	[Fact]
	public void AutoEquipTakesTheBestIntoUsableSlotsAndAStageNeedsApAndFreeSlots()
	{
		LobbyScene lobby = Enter();
		PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
		info.inventoryList.Clear();
		// Fields: type, uid, item index, grade, exp. Weapons 12 and 13 are both grade 2, and 13's
		// 50 exp puts it first; 11 (grade 1) is left out.
		foreach (int[] r in new[] { new[] { 1, 11, 1000, 1, 0 }, new[] { 1, 12, 1001, 2, 0 }, new[] { 1, 13, 1002, 2, 50 }, new[] { 2, 21, 3000, 1, 0 }, new[] { 2, 22, 3002, 3, 0 } })
			info.inventoryList.Add(new InventoryGameItem(null, (ItemType)r[0], r[1], r[2], r[3], 1) { exp = r[4] });
		info.artifactList = new List<int> { 0, -1, 0 }; // slot 1 sealed; slot 2 open but for level 20
		Find<UIPanelOpen>("LobbyPanel/EquipmentButton").OnClick();
		lobby.OnEquipAutoSettingButtonClick(); // grade first, then exp
		Assert.Equal(new[] { 13, 12 }, info.weaponList);
		// 22 (grade 3) fills slot 0, the sealed slot stays -1 and the level-20 slot stays empty at
		// 0.
		Assert.Equal(new[] { 22, -1, 0 }, info.artifactList);

		UILobbyGameReady ready = FindObjectOfType<UILobbyGameReady>();
		// Five items are in the inventory, so 9 slots leave 4 free, one fewer than a normal stage
		// needs.
		info.inventoryMaxCount = 9; // 4 free, a normal stage wants 5
		ready.startGameProc(StageDifficulty.easy);
		Assert.Equal(string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_LACKOFINVENTORY_STARTGAME), 5), Shown());
		Find<UIMessageBox>("UIMessageBox").onCancelButtonClick();
		info.AP = 0;
		ready.startGameProc(StageDifficulty.easy);
		Assert.Equal(Localization.Get(LocalizationTag.SERVER_MESSAGE_20018), Shown());
		Assert.Equal("Lobby", Application.loadedLevelName);
	}

	/// <summary>
	/// Shorthand for UnityEngine.Object.FindObjectOfType, used throughout these tests.
	/// </summary>
	static T FindObjectOfType<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

}
