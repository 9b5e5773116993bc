// Stand-in for the game's server: the accounts and their state in memory, one handler per packet that the game's
// NetworkManager sends. Request {"packet":name,"user_id":id,"data":{...}}; reply {"result":0,...} or {"result":code},
// the codes being those of LocalizationTag.SERVER_MESSAGE_*. Prices and rewards come from the game's data files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

class Refused : Exception
{
	public readonly int code;
	public Refused(int code) { this.code = code; }
}

class Account
{
	public int id, gold = 1000, cash = 10, ap = 10, exp, adCount, maxCount = 20, maxDifficulty, attendanceDay;
	public string name, uniqueId, publicKey, pushId, payload;
	public DateTime apSince = DateTime.UtcNow, lastAttendance, adDay;	// the days are Korea dates
	public List<int[]> characters = new List<int[]> { new[] { 1, 1 } };	// [charId, level]
	public SortedDictionary<int, int> lobbyItems = new SortedDictionary<int, int>();
	public Dictionary<int, int> bought = new Dictionary<int, int>();	// shop index -> bought this Korea day (limit_purchase)
	public int[] artifactSlots = { 0, -1, -1 }, weaponSlots = new int[2], maxScores = new int[3];	// artifact -1: sealed
	public List<int[]> inventory = new List<int[]>();	// [type, uid, index, grade, amount, exp]
	public List<int[]> posts = new List<int[]>();	// [id, stringIndex, deleteTime (Korea time), type, uid, index, grade, amount]
	public HashSet<int> receivedPosts = new HashSet<int>();
	public SortedDictionary<int, int[]> quests = new SortedDictionary<int, int[]>();	// id -> [id, step, value]
	public List<string> notices = new List<string>();	// told once, by the next load_event
	// the game being played: its key, type, difficulty, continues made
	public string stageKey;
	public int stageType, stageDifficulty, stageLevel, continues;
	public string clearedKey;	// the key of the game whose stage was cleared last (stage_clear)
}

static class Handlers
{
	const int ApMax = 10, ApSeconds = 600, AdMax = 20, InventoryMax = 255, StageMaxCount = 5;	// StageMaxCount: Constants.STAGE_MAX_COUNT
	static readonly string[] ItemTypes = { "none", "weapon", "artifact", "etc" };	// ItemType
	static readonly int[] LobbyItemPrices = { 2000, 2000, 1000, 2000, 1000 };	// UILobbyItemListMananger.prices
	static readonly int[] SpecialAp = { 2, 3, 4 };	// Constants.COUNT_AP_STAGE_SPECIAL
	// Constants.PRICEINFOS_BUY_ARTIFACTSLOT / PRICEINFOS_CONTIUNE_GAME: {price type (1 gold, 2 cash), price}
	static readonly int[,] SlotPrices = { { 1, 0 }, { 1, 50000 }, { 2, 10 } }, ContinuePrices = { { 1, 500 }, { 2, 5 } };

	static readonly List<Account> accounts = new List<Account>();
	static readonly Dictionary<string, int> facebook = new Dictionary<string, int>();	// facebook id -> user id
	static readonly HashSet<string> orders = new HashSet<string>();
	static int lastUid;
	static int lastPostId;
	const int PostDays = 7, RewardByPostText = 179;	// RewardByPostText: LocalizationTag.UI_MESSAGE_REWARDBYPOST
	static List<XElement> questSteps;
		static List<XElement> shop, attendance, stageRewards, boxes, equipStore, weaponLevels, characters, characterPrices;
	static List<int> specialLevels;
	static List<int> levelExps;	// ExpTable.xml: the exp each level starts at

	public static void Load(string data)
	{
		shop = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/Shop.xml")).Root.Elements().ToList();
		attendance = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/Event/AttendanceEvent.xml")).Descendants("item").ToList();
		stageRewards = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/StageReward.xml")).Root.Elements().ToList();
		boxes = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/RandomBoxItem.xml")).Root.Elements().ToList();
		equipStore = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/EquipStoreData.xml")).Root.Elements().ToList();
		weaponLevels = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/WeaponLevelupData.xml")).Root.Elements().ToList();
		characters = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/Character.xml")).Root.Elements().ToList();
		characterPrices = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/CharacterLevelUpPrice.xml")).Root.Elements().ToList();
		questSteps = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/QuestStepTable.xml")).Root.Elements().ToList();
		specialLevels = XDocument.Load(Path.Combine(data, "AssetDatas/Xmls/Managed/SpecialStageAssetBundle.xml")).Root.Elements()
			.Where(e => (string)e.Element("type") == "special").Select(e => (int)e.Element("level")).Distinct().ToList();
		levelExps = XDocument.Load(Path.Combine(data, "Resources/Xmls/Common/ExpTable.xml")).Root.Elements().Select(e => (int)e.Element("exp")).ToList();
	}

	public static string Packet(string body)
	{
		Dictionary<string, object> r = new Dictionary<string, object> { { "result", 0 } };
		string packet = "?";
		int userId = 0;
		try
		{
			JsonElement request = JsonDocument.Parse(body).RootElement;
			packet = request.GetProperty("packet").GetString();
			userId = Int(request.GetProperty("user_id"));
			Handle(packet, userId, request.GetProperty("data"), r);
		}
		catch (Refused e)
		{
			r = new Dictionary<string, object> { { "result", e.code } };
		}
		catch (Exception e)
		{
			Console.WriteLine(packet + ": " + e.Message);
			r = new Dictionary<string, object> { { "result", 20010 } };
		}
		Console.WriteLine(packet + " user " + userId + " -> " + r["result"]);
		return JsonSerializer.Serialize(r);
	}

	// AES-256-CBC, PKCS7; text = Base64(IV 16 bytes || ciphertext), key = the 32 characters as UTF-8 bytes
	static string Decrypt(string text, string key)
	{
		byte[] bytes = Convert.FromBase64String(text);
		using (Aes aes = Aes.Create())
		{
			aes.Key = Encoding.UTF8.GetBytes(key);
			return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
		}
	}

	static void Handle(string packet, int userId, JsonElement data, Dictionary<string, object> r)
	{
		switch (packet)
		{
			case "id_check":
				FreeName(data);
				return;
			case "create_account":
				Account n = new Account { id = accounts.Count + 1, name = FreeName(data), uniqueId = Guid.NewGuid().ToString("N"),
					publicKey = RandomNumberGenerator.GetString("0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz", 32) };
				n.inventory.Add(new[] { 1, ++lastUid, 1000, 1, 1, 0 });	// the first weapon of ItemTable.xml
				n.weaponSlots[0] = lastUid;
				accounts.Add(n);
				r["user_id"] = n.id;
				r["unique_id"] = n.uniqueId;
				r["public_key"] = n.publicKey;
				return;
			case "login":
				JsonElement login = data.GetProperty("data");
				Account l = Find(Int(login[0]));
				string plain = null;
				try { plain = Decrypt(login[1].GetString(), l.publicKey); }
				catch (Exception) { }
				if (plain != l.uniqueId) throw new Refused(20012);
				Refresh(l);
				Attend(l);
				r["user_name"] = l.name;
				return;
			case "load_account":
				int user = Int(data.GetProperty("user"));
				if (!facebook.TryGetValue(data.GetProperty("id").GetString() ?? "", out int linkedTo) || linkedTo != user) throw new Refused(20050);
				Account o = Find(user);
				r["user_id"] = o.id;
				r["unique_id"] = o.uniqueId;
				r["public_key"] = o.publicKey;
				return;
		}

		Account a = Find(userId);
		Refresh(a);
		switch (packet)
		{
			case "load_user_info":
				r["user_name"] = a.name;
				Money(r, a, "gold cash ap ap_charge_time exp");
				r["ad_count"] = a.adCount;
				r["characters"] = a.characters;
				r["lobby_items"] = LobbyItems(a);
				r["artifact_slots"] = a.artifactSlots;
				r["weapon_slots"] = a.weaponSlots;
				break;
			case "load_inventory":
				r["max_count"] = a.maxCount;
				r["items"] = a.inventory;
				break;
			case "load_postal":
				r["posts"] = Posts(a);
				break;
			case "load_quest_info":
				r["quests"] = a.quests.Values.ToList();
				break;
			case "load_stage_record":
				r["max_scores"] = a.maxScores;
				r["max_difficulty"] = a.maxDifficulty;
				break;
			case "load_play_info":
				// each special stage is open for the whole Korea day
				long dayStart = (long)(KoreaDay() - DateTime.UnixEpoch).TotalSeconds;
				r["special_dungeons"] = specialLevels.Select(level => new long[] { level, dayStart, dayStart + 86399 }).ToList();
				break;
			case "load_event":
				r["notices"] = a.notices.ToList();
				a.notices.Clear();
				r["attendance_day"] = a.attendanceDay;
				break;
			case "load_ranking":
				// difficulty 0..2, or 3: the total of the three
				int diff = Int(data.GetProperty("difficulty"));
				Func<Account, int> score = x => diff == 3 ? x.maxScores.Sum() : x.maxScores[diff];
				List<Account> ranked = accounts.Where(x => score(x) > 0).OrderByDescending(score).ToList();
				r["ranking"] = ranked.IndexOf(a);	// 0-based as UIRankingListManager reads it, -1: no record
				r["score"] = score(a);
				r["top"] = ranked.Take(50).Select(x => new object[] { x.name, score(x) }).ToList();
				break;
			case "buy_item":
				BuyItem(a, Int(data.GetProperty("buy_index")), r);
				break;
			case "purchase_inventory":
				if (a.maxCount >= InventoryMax) throw new Refused(20028);
				Pay(a, 2, 5);	// Constants.PRICE_CASH_ADDINVENSLOT
				a.maxCount += 5;
				Money(r, a, "cash");
				r["max_count"] = a.maxCount;
				break;
			case "buy_equip_slot":
				int slot = Int(data.GetProperty("artifact_slot"));
				if (slot < 0 || slot > 2) throw new Refused(20032);
				if (a.artifactSlots[slot] != -1) throw new Refused(20030);
				Pay(a, SlotPrices[slot, 0], SlotPrices[slot, 1]);
				a.artifactSlots[slot] = 0;
				Money(r, a, "gold cash");
				r["artifact_slots"] = a.artifactSlots;
				break;
			case "levelup_item":
				LevelupItem(a, Int(data.GetProperty("target")), Ints(data.GetProperty("materials")), r);
				break;
			case "compound_item":
				CompoundItem(a, Ints(data.GetProperty("items")), r);
				break;
			case "sell_item":
				int[] sold = Ints(data.GetProperty("items"));
				if (sold.Length == 0 || sold.Distinct().Count() != sold.Length) throw new Refused(20010);
				a.gold += StorageItems(a, sold).Sum(x => (int)Store(x).Attribute("sell_price"));
				a.inventory.RemoveAll(x => sold.Contains(x[1]));
				Money(r, a, "gold");
				break;
			case "buy_character":
				int buyId = Int(data.GetProperty("character"));
				XElement bought = characters.Find(e => (int)e.Attribute("id") == buyId) ?? throw new Refused(20022);
				if (a.characters.Exists(x => x[0] == buyId)) throw new Refused(20023);
				Pay(a, (string)bought.Attribute("priceType") == "gold" ? 1 : 2, (int)bought.Attribute("priceValue"));
				r["character"] = new[] { buyId, 1 };
				a.characters.Add((int[])r["character"]);
				Money(r, a, "gold cash");
				break;
			case "levelup_character":
				int levelId = Int(data.GetProperty("character"));
				int[] owned = a.characters.Find(x => x[0] == levelId) ?? throw new Refused(20024);
				int grade = (int)characters.Find(e => (int)e.Attribute("id") == levelId).Attribute("grade");
				// CharacterLevelUpPrice.xml: the price from a level to the next; a level with none is the last
				XElement levelPrice = characterPrices.Find(e => (int)e.Attribute("grade") == grade && (int)e.Attribute("level") == owned[1]) ?? throw new Refused(20025);
				if (a.gold < (int)levelPrice.Attribute("price")) throw new Refused(20026);
				a.gold -= (int)levelPrice.Attribute("price");
				owned[1]++;
				r["character"] = owned;
				Money(r, a, "gold");
				break;
			case "save_user":
				SaveEquipment(a, Ints(data.GetProperty("weapon_slots")), Ints(data.GetProperty("artifact_slots")));
				r["weapon_slots"] = a.weaponSlots;
				r["artifact_slots"] = a.artifactSlots;
				break;
			case "update_quest":
				JsonElement value = data.GetProperty("value");
				List<int[]> changed = new List<int[]>();
				for (int i = 0; i + 1 < value.GetArrayLength(); i += 2)
				{
					int id = Int(value[i]);
					if (!a.quests.TryGetValue(id, out int[] quest)) a.quests[id] = quest = new[] { id, 1, 0 };
					quest[2] += Int(value[i + 1]);
					changed.Add(quest);
				}
				r["quests"] = changed;
				break;
			case "request_quest_reward":
				QuestReward(a, Int(data.GetProperty("quest_id")), r);
				break;
			case "receive_postal":
				ReceivePosts(a, Ints(data.GetProperty("post_ids")), r);
				break;
			case "start_game":
				StartGame(a, data.GetProperty("data"), r);
				break;
			case "stage_clear":
				// data: [stage_key, type, difficulty, level, score, gold]; the last level (Constants.STAGE_MAX_COUNT - 1) of a
				// normal stage at the highest difficulty open opens the next one
				JsonElement clear = data.GetProperty("data");
				if (a.stageKey == null || clear[0].GetString() != a.stageKey) throw new Refused(20020);
				if (Int(clear[1]) == 0 && Int(clear[2]) == a.maxDifficulty && Int(clear[3]) == StageMaxCount - 1) a.maxDifficulty = Math.Min(a.maxDifficulty + 1, 2);
				a.clearedKey = a.stageKey;
				break;
			case "end_game":
				EndGame(a, data, r);
				break;
			case "exit_game":
				a.stageKey = null;
				Money(r, a, "gold ap");
				r["attendance_day"] = a.attendanceDay;	// the lobby shows the board when it is a new day
				break;
			case "continue_game":
				if (a.continues >= ContinuePrices.GetLength(0)) throw new Refused(20053);
				Pay(a, ContinuePrices[a.continues, 0], ContinuePrices[a.continues, 1]);
				a.continues++;
				r["character"] = Int(data.GetProperty("character"));
				Money(r, a, "gold cash");
				break;
			case "process_ad":
				if (a.adCount >= AdMax) throw new Refused(20051);
				a.adCount++;
				a.ap++;
				r["ad_count"] = a.adCount;
				Money(r, a, "ap");
				r["items"] = new[] { new[] { 3, 0, 4, 0, a.ap } };
				break;
			case "request_payload":
				a.payload = Guid.NewGuid().ToString("N");
				r["payload"] = a.payload;
				break;
			case "add_cash":
				string order = data.GetProperty("order_id").GetString();
				if (orders.Contains(order)) throw new Refused(20036);
				if (data.GetProperty("pl").GetString() != a.payload) throw new Refused(20035);
				string sku = data.GetProperty("sku_id").GetString();
				XElement product = shop.Find(e => (string)e.Element("name") == sku) ?? throw new Refused(20027);
				Limit(a, product);
				orders.Add(order);
				Bought(a, product);
				a.payload = null;
				a.cash += (int)product.Element("item_count");
				Money(r, a, "cash");
				break;
			case "regist_id":
				a.pushId = data.GetProperty("id").GetString();
				break;
			case "save_account":
				string fb = data.GetProperty("id").GetString();
				if (!facebook.TryGetValue(fb, out int linked)) facebook[fb] = linked = a.id;
				r["linked_user"] = linked;
				if (linked != a.id)
				{
					Account other = Find(linked);
					r["linked_name"] = other.name;
					r["linked_exp"] = other.exp;
					r["linked_cash"] = other.cash;
				}
				break;
			default:
				throw new Refused(20010);
		}
	}

	static string FreeName(JsonElement data)
	{
		string name = data.GetProperty("user_name").GetString().Trim();
		if (name.Length < 2 || name.Length > 8) throw new Refused(20007);
		if (accounts.Exists(x => string.Equals(x.name, name, StringComparison.OrdinalIgnoreCase))) throw new Refused(20006);
		return name;
	}

	static List<int[]> LobbyItems(Account a)
	{
		return a.lobbyItems.Select(p => new[] { p.Key, p.Value }).ToList();
	}

	static Account Find(int id)
	{
		return accounts.Find(x => x.id == id) ?? throw new Refused(20005);
	}

	static DateTime KoreaDay()
	{
		return DateTime.UtcNow.AddHours(9).Date;
	}

	// AP comes back one per ApSeconds up to ApMax; the ad count and the limited purchases start again each Korea day
	static void Refresh(Account a)
	{
		DateTime now = DateTime.UtcNow;
		if (a.ap < ApMax)
		{
			int n = (int)((now - a.apSince).TotalSeconds / ApSeconds);
			a.ap = Math.Min(ApMax, a.ap + n);
			a.apSince = a.apSince.AddSeconds(n * ApSeconds);
		}
		if (a.ap >= ApMax) a.apSince = now;
		if (a.adDay != KoreaDay())
		{
			a.adDay = KoreaDay();
			a.adCount = 0;
			a.bought.Clear();
		}
	}

	// the first log-in of a Korea day counts a day of attendance and gives that day's reward (AttendanceEvent.xml)
	static void Attend(Account a)
	{
		if (a.lastAttendance == KoreaDay()) return;
		a.lastAttendance = KoreaDay();
		a.attendanceDay++;
		XElement reward = attendance.Find(e => (int)e.Element("day") == (a.attendanceDay - 1) % attendance.Count + 1);
		if (reward == null) return;
		string type = (string)reward.Element("item_type");
		int index = (int)reward.Element("item_index"), count = (int)reward.Element("item_count");
		Grant(a, type, index, (int)reward.Element("item_grade"), count);
		string what = type != "etc" ? type + " " + index : index == 1 ? "gold" : index == 2 ? "cash" : index == 4 ? "AP" : "etc " + index;
		a.notices.Add("Attendance day " + a.attendanceDay + ": " + count + " " + what);
	}

	static void Money(Dictionary<string, object> r, Account a, string fields)
	{
		foreach (string f in fields.Split(' '))
		{
			r[f] = f == "gold" ? a.gold : f == "cash" ? a.cash : f == "ap" ? a.ap : f == "exp" ? a.exp
				: a.ap >= ApMax ? 0 : ApSeconds - (int)(DateTime.UtcNow - a.apSince).TotalSeconds;
		}
	}

	// priceType 1 gold, else cash
	static void Pay(Account a, int priceType, int price)
	{
		if (priceType == 1)
		{
			if (a.gold < price) throw new Refused(20000);
			a.gold -= price;
		}
		else
		{
			if (a.cash < price) throw new Refused(20004);
			a.cash -= price;
		}
	}

	// weapons and artifacts go in the inventory with a new uid; etc 1 gold, 2 cash, 4 AP (its amount: the AP after)
	static int[] Grant(Account a, string type, int index, int grade, int count)
	{
		int t = Array.IndexOf(ItemTypes, type);
		if (t != 3)
		{
			a.inventory.Add(new[] { t, ++lastUid, index, grade, count, 0 });
			return new[] { t, lastUid, index, grade, count };
		}
		if (index == 1) a.gold += count;
		if (index == 2) a.cash += count;
		if (index == 4) a.ap += count;
		return new[] { t, 0, index, grade, index == 4 ? a.ap : count };
	}

	// one item of a RandomBoxItem.xml box, drawn by its prob, granted
	static int[] Draw(Account a, int boxIndex)
	{
		List<XElement> box = boxes.Where(e => (int)e.Element("index") == boxIndex).Elements("item").ToList();
		int roll = Random.Shared.Next(box.Sum(e => (int)e.Element("prob")));
		XElement item = box.First(e => (roll -= (int)e.Element("prob")) < 0);
		return Grant(a, (string)item.Element("type"), (int)item.Element("item_index"), (int)item.Element("grade"), (int)item.Element("count"));
	}

	// an item with a limit_purchase is bought at most that many times a Korea day
	static void Limit(Account a, XElement e)
	{
		int limit = (int)e.Element("limit_purchase");
		if (limit > 0 && a.bought.GetValueOrDefault((int)e.Element("index")) >= limit) throw new Refused(20034);
	}

	static void Bought(Account a, XElement e)
	{
		int index = (int)e.Element("index");
		a.bought[index] = a.bought.GetValueOrDefault(index) + 1;
	}

	static void BuyItem(Account a, int index, Dictionary<string, object> r)
	{
		XElement e = shop.Find(x => (int)x.Element("index") == index) ?? throw new Refused(20027);
		string priceType = (string)e.Element("price_type"), itemType = (string)e.Element("item_type");
		if (index != 601 && itemType != "etc" && a.inventory.Count >= a.maxCount) throw new Refused(20029);
		Limit(a, e);
		Pay(a, priceType == "gold" ? 1 : 2, (int)e.Element("price_value"));
		Bought(a, e);
		// 601 (Constants.INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM): the game draws the lobby item itself
		if (index != 601)
		{
			// weapons and artifacts are draws: item_index is a box of RandomBoxItem.xml
			r["item"] = itemType != "etc" ? Draw(a, (int)e.Element("item_index")) : Grant(a, itemType, (int)e.Element("item_index"), (int)e.Element("item_grade"), (int)e.Element("item_count"));
		}
		Money(r, a, "gold cash ap");
	}

	static void SaveEquipment(Account a, int[] weapons, int[] artifacts)
	{
		foreach (int uid in weapons.Concat(artifacts))
		{
			if (uid > 0 && !a.inventory.Exists(x => x[1] == uid)) throw new Refused(20013);
		}
		for (int i = 0; i < 3; i++)
		{
			if (artifacts[i] > 0 && a.artifactSlots[i] == -1) throw new Refused(20032);
		}
		a.weaponSlots = new[] { weapons[0], weapons[1] };
		for (int i = 0; i < 3; i++)
		{
			if (a.artifactSlots[i] != -1) a.artifactSlots[i] = Math.Max(0, artifacts[i]);
		}
	}

	// EquipStoreData.xml's row of the item's type and grade
	static XElement Store(int[] item)
	{
		return equipStore.Find(e => (string)e.Attribute("type") == ItemTypes[item[0]] && (int)e.Attribute("grade") == item[3]) ?? throw new Refused(20013);
	}

	// WeaponLevelupData.xml: the highest level whose exp is reached, its exp and its level-up price
	static XElement WeaponLevel(int exp)
	{
		return weaponLevels.Where(e => (int)e.Element("_exp") <= exp).OrderBy(e => (int)e.Element("_level")).Last();
	}

	static int LevelOf(int exp)
	{
		return (int)WeaponLevel(exp).Element("_level");
	}

	// the items owned and not equipped (20014)
	static List<int[]> StorageItems(Account a, int[] uids)
	{
		List<int[]> items = uids.Select(uid => a.inventory.Find(x => x[1] == uid) ?? throw new Refused(20013)).ToList();
		if (items.Any(x => a.weaponSlots.Contains(x[1]) || a.artifactSlots.Contains(x[1]))) throw new Refused(20014);
		return items;
	}

	// the target (equipped or not) takes the feed exp of each material up to its level max, for the level-up price of its level each
	static void LevelupItem(Account a, int target, int[] materials, Dictionary<string, object> r)
	{
		int[] item = a.inventory.Find(x => x[1] == target) ?? throw new Refused(20013);
		if (materials.Length == 0 || materials.Contains(target) || materials.Distinct().Count() != materials.Length) throw new Refused(20010);
		int max = (int)Store(item).Attribute("levelup_max");
		if (LevelOf(item[5]) >= max) throw new Refused(20015);
		List<int[]> feed = StorageItems(a, materials);
		int price = (int)WeaponLevel(item[5]).Element("_levelupPrice") * feed.Count;
		if (a.gold < price) throw new Refused(20026);
		a.gold -= price;
		int maxExp = (int)weaponLevels.Find(e => (int)e.Element("_level") == max).Element("_exp");
		item[5] = Math.Min(item[5] + feed.Sum(x => (int)Store(x).Attribute("feed_exp")), maxExp);
		a.inventory.RemoveAll(x => materials.Contains(x[1]));
		r["item"] = item;
		Money(r, a, "gold");
	}

	// two items of one type and grade, both at their level max, make one of the next grade (the first one's index)
	static void CompoundItem(Account a, int[] uids, Dictionary<string, object> r)
	{
		if (uids.Length != 2 || uids[0] == uids[1]) throw new Refused(20010);
		List<int[]> items = StorageItems(a, uids);
		if (items[0][0] != items[1][0] || items[0][3] != items[1][3]) throw new Refused(20017);
		XElement store = Store(items[0]);
		if ((int)store.Attribute("compound_price") <= 0) throw new Refused(20016);
		if (items.Any(x => LevelOf(x[5]) < (int)store.Attribute("levelup_max"))) throw new Refused(20010);
		Pay(a, 1, (int)store.Attribute("compound_price"));
		a.inventory.RemoveAll(x => uids.Contains(x[1]));
		int[] made = { items[0][0], ++lastUid, items[0][2], items[0][3] + 1, 1, 0 };
		a.inventory.Add(made);
		r["item"] = made;
		Money(r, a, "gold");
	}

	// data: [[stage_type, difficulty, level], [lobby item indexes], character_id]; a lobby item held is used up, else paid in gold
	static void StartGame(Account a, JsonElement data, Dictionary<string, object> r)
	{
		int type = Int(data[0][0]), diff = Int(data[0][1]);
		int apCost = type == 0 ? 1 : type == 1 ? SpecialAp[diff] : 0;
		if (a.ap < apCost) throw new Refused(20018);
		if (type == 0 && diff > a.maxDifficulty) throw new Refused(20019);
		int[] items = Ints(data[1]);
		int goldCost = items.Where(i => a.lobbyItems.GetValueOrDefault(i) == 0).Sum(i => LobbyItemPrices[i]);
		if (a.gold < goldCost) throw new Refused(20000);
		foreach (int i in items)
		{
			if (a.lobbyItems.GetValueOrDefault(i) > 0) a.lobbyItems[i]--;
		}
		a.gold -= goldCost;
		a.ap -= apCost;
		a.stageKey = Guid.NewGuid().ToString("N");
		a.stageType = type;
		a.stageDifficulty = diff;
		a.stageLevel = Int(data[0][2]);
		a.continues = 0;
		r["stage_key"] = a.stageKey;
		Money(r, a, "ap ap_charge_time gold");
		r["lobby_items"] = LobbyItems(a);
	}

	// stage_data: [score, gold, stage clear state]; exp: a point a 100 of score
	static void EndGame(Account a, JsonElement data, Dictionary<string, object> r)
	{
		if (a.stageKey == null || data.GetProperty("stage_string").GetString() != a.stageKey) throw new Refused(20020);
		JsonElement stage = data.GetProperty("stage_data");
		int score = Int(stage[0]), gold = Int(stage[1]);
		bool cleared = a.stageType == 1 && a.clearedKey == a.stageKey;	// a special stage scores nothing: its clear wins its reward
		a.gold += gold;
		int level = levelExps.Count(x => x <= a.exp);
		a.exp += score / 100;
		if (levelExps.Count(x => x <= a.exp) > level && a.ap < ApMax) a.ap = ApMax;	// a level-up fills AP, as the game does
		a.maxScores[a.stageDifficulty] = Math.Max(a.maxScores[a.stageDifficulty], score);
		a.stageKey = null;
		// a run that scored draws one item from its stage's reward box (StageReward.xml reward_item)
		List<int[]> won = new List<int[]>();
		XElement reward = stageRewards.Find(e => (int)e.Attribute("stage_type") == a.stageType && (int)e.Attribute("stage_difficulty") == a.stageDifficulty && (int)e.Attribute("stage_level") == a.stageLevel);
		if ((score > 0 || cleared) && reward != null)
		{
			int[] item = Draw(a, (int)reward.Attribute("reward_item"));
			// an item that does not fit the storage goes to a post instead, for PostDays
			if (item[1] > 0 && a.inventory.Count > a.maxCount)
			{
				a.inventory.RemoveAt(a.inventory.Count - 1);
				a.posts.Add(new[] { ++lastPostId, RewardByPostText, KoreaNow() + PostDays * 86400, item[0], item[1], item[2], item[3], item[4] });
				r["posts"] = Posts(a);
			}
			else won.Add(item);
		}
		r["items"] = won;
		Money(r, a, "gold exp");
		r["reward_gold"] = gold;
		r["reward_exp"] = score / 100;
		r["reward_score"] = score;
		r["max_scores"] = a.maxScores;
	}

	// the quest's reward for its step (QuestStepTable.xml: _rewardType an ItemType, _rewardIndex, _rewardCount); the quest
	// moves to its next step, past the last one when it is done
	static void QuestReward(Account a, int id, Dictionary<string, object> r)
	{
		List<XElement> steps = questSteps.Where(e => (int)e.Element("_id") == id).ToList();
		if (steps.Count == 0) throw new Refused(20037);
		if (!a.quests.TryGetValue(id, out int[] quest)) throw new Refused(20038);
		XElement step = steps.Find(e => (int)e.Element("_step") == quest[1]) ?? throw new Refused(20039);
		if (quest[2] < (int)step.Element("_value")) throw new Refused(20038);
		r["items"] = new[] { Grant(a, ItemTypes[(int)step.Element("_rewardType")], (int)step.Element("_rewardIndex"), 1, (int)step.Element("_rewardCount")) };
		quest[1]++;
		r["quests"] = new[] { quest };
		Money(r, a, "gold cash ap");
	}

	// seconds since 1970 of the Korea time, as CartonUnityHelper.ConvertToUnixTimeStampKorea gives them
	static int KoreaNow()
	{
		return (int)(DateTime.UtcNow.AddHours(9) - DateTime.UnixEpoch).TotalSeconds;
	}

	// the posts not expired (a delete time of 0: no limit)
	static List<int[]> Posts(Account a)
	{
		return a.posts.Where(p => p[2] <= 0 || p[2] > KoreaNow()).ToList();
	}

	// the posts' items go to the storage (weapons and artifacts with the uid they have) or are granted (etc)
	static void ReceivePosts(Account a, int[] ids, Dictionary<string, object> r)
	{
		List<int[]> posts = new List<int[]>();
		foreach (int id in ids)
		{
			int[] post = a.posts.Find(p => p[0] == id) ?? throw new Refused(a.receivedPosts.Contains(id) ? 20043 : 20041);
			if (post[2] > 0 && post[2] <= KoreaNow()) throw new Refused(20042);
			posts.Add(post);
		}
		if (a.inventory.Count + posts.Count(p => p[3] != 3) > a.maxCount) throw new Refused(20029);
		List<int[]> items = new List<int[]>();
		foreach (int[] post in posts)
		{
			if (post[3] != 3) a.inventory.Add(new[] { post[3], post[4], post[5], post[6], post[7], 0 });
			items.Add(post[3] != 3 ? post.Skip(3).ToArray() : Grant(a, "etc", post[5], post[6], post[7]));
			a.posts.Remove(post);
			a.receivedPosts.Add(post[0]);
		}
		r["items"] = items;
		r["posts"] = Posts(a);
		Money(r, a, "gold cash ap");
	}

	// numbers may come salted (x + 0.01..0.98): the whole part counts
	static int Int(JsonElement e)
	{
		return (int)Math.Floor(e.GetDouble());
	}

	static int[] Ints(JsonElement e)
	{
		return e.EnumerateArray().Select(Int).ToArray();
	}
}
