/*
 * The sendData coroutine wraps a packet and its data in the request envelope and posts it. If the
 * reply cannot be read or carries a non-zero result, it keeps the request for retrySendData and
 * shows an alert; otherwise applyUserState applies the fields any reply may carry, then applyReply
 * hands the reply to the packet's own handler. In the start scene the handlers chain the loading
 * packets, each one starting the next only once its reply has arrived: login, user info,
 * inventory, postal, quests, stage record, play info, and then the Lobby or Tutorial scene.
 * Results go into PlayerBaseInformationManager and PlayerStatusManager and to screen objects found
 * with FindObjectOfType. Reply values are read through helpers that turn a missing key into 0, an
 * empty string or an empty array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using JsonFx.Json;
using UnityEngine;

namespace NetworkModule
{
    /// <summary>
    /// Sends each packet to the game server as JSON by HTTP POST and applies the reply to the game's state and screens.
    /// Request: {"packet":name,"user_id":id,"data":{...}}; reply: {"result":0,...} or {"result":code}, code = SERVER_MESSAGE_code.
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        /// <summary>
        /// Set only by the Instance getter on first access.
        /// </summary>
        private static NetworkManager instance;

        // the request that failed last, for retrySendData
        private PacketInfo _retryPacket;
        private Dictionary<string, object> _retryData;
        private bool _retryShowLoading;

        /// <summary>
        /// The first access creates a GameObject named NetworkManager and adds this component to
        /// it; every later access returns that same component.
        /// </summary>
        public static NetworkManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject managerObject = new GameObject("NetworkManager");
                    // Keeps the object, and any sendData coroutine running on it, alive through
                    // the scene loads that handlers such as recvLoadPlayInfo trigger.
                    DontDestroyOnLoad(managerObject);
                    instance = managerObject.AddComponent<NetworkManager>();
                }
                return instance;
            }
        }

        /// <summary>
        /// A coroutine, so it must be run with StartCoroutine, as the handlers do. Null data is
        /// sent as an empty object but is still passed as null to applyReply and kept as null for a
        /// retry. For example, load_inventory with null sends
        /// {"packet":"load_inventory","user_id":&lt;USER_ID&gt;,"data":{}}.
        /// </summary>
        public IEnumerator sendData(PacketInfo packet, Dictionary<string, object> data, bool showLoading = true)
        {
            Dictionary<string, object> request = new Dictionary<string, object>();
            // The PacketInfo member's name is the packet name sent on the wire, so renaming a
            // member changes the request.
            request.Add("packet", packet.ToString());
            // USER_ID is read when the request is sent, so a retry sends whatever the id is at
            // that moment.
            request.Add("user_id", PlayerBaseInformationManager.Instance.USER_ID);
            request.Add("data", data != null ? data : new Dictionary<string, object>());

            Dictionary<string, string> headers = new Dictionary<string, string>();
            headers.Add("Content-Type", "application/json");

            // Only login updates the start scene's connection label before sending.
            if (packet == PacketInfo.login)
            {
                setConnectionState(LocalizationTag.UI_MESSAGE_CONNECTING_SERVER);
            }
            // The loading screen is shown here only if showLoading is set, and hidden after the
            // reply under the same flag, so the two calls always pair.
            if (showLoading == true)
            {
                UILoading.Show(true);
            }

            // GAME_SERVER_URL overrides the address (it ends with '/')
            WWW www = new WWW((Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8580/") + "game", Encoding.UTF8.GetBytes(JsonWriter.Serialize(request)), headers);
            // Resumes once the request has finished, whether with an error or with text.
            yield return www;

            if (showLoading == true)
            {
                UILoading.Hide();
            }

            Dictionary<string, object> reply = null;
            // The text is parsed only when there is no transport error. A parse exception, or a
            // top-level value that is not an object, leaves reply null, and that is handled the
            // same way as a network error.
            if (string.IsNullOrEmpty(www.error) == true)
            {
                try
                {
                    reply = JsonReader.Deserialize(www.text) as Dictionary<string, object>;
                }
                catch (Exception)
                {
                }
            }

            // -1 stands for "no readable reply". A reply without a "result" key reads as 0 through
            // getInt and is treated as a success.
            int result = reply == null ? -1 : getInt(reply, "result");
            if (result != 0)
            {
                // Logs the transport error when there was no reply, otherwise the server's result
                // code.
                Debug.Log("NetworkManager: " + packet + " failed: " + (reply == null ? www.error : result.ToString()));
                www.Dispose();
                // Only the last failure is kept, so a second failure overwrites the first. The
                // data dictionary is kept by reference.
                _retryPacket = packet;
                _retryData = data;
                _retryShowLoading = showLoading;
                // A missing reply leads to the network error path; a reply with a code leads to
                // that code's message.
                if (reply == null)
                {
                    alertNetworkError();
                }
                else
                {
                    alertServerMessage(result);
                }
                // Neither applyUserState nor applyReply runs, so a failed step stops the start
                // chain until retrySendData sends it again.
                yield break;
            }
            www.Dispose();

            // The common fields come first so that handlers see them. For example, recvBuyItem
            // subtracts held-back gold from the gold just set here, and recvReceivePostal counts
            // the posts just replaced here.
            applyUserState(reply);
            applyReply(packet, data, reply);
        }

        /// <summary>
        /// Runs sendData again with the stored packet, data and loading flag; the envelope is
        /// rebuilt, so user_id is read afresh.
        /// </summary>
        public void retrySendData()
        {
            StartCoroutine(sendData(_retryPacket, _retryData, _retryShowLoading));
        }

        /// <summary>
        /// The start scene handles the error itself; any other scene gets the retry and exit box.
        /// </summary>
        void alertNetworkError()
        {
            StartScene startScene = FindObjectOfType<StartScene>();
            if (startScene != null)
            {
                startScene.AlertNetworkError();
                return;
            }
            showRetryBox(Localization.Get(LocalizationTag.UI_MESSAGE_RECONNECT));
        }

        static void showRetryBox(string message)
        {
            UIMessageBox.showOkCanel(message, Localization.Get(LocalizationTag.UI_MENU_RETRY), Localization.Get(LocalizationTag.UI_MENU_END), UIMessageBox.networkErrorRetry, UIMessageBox.networkErrorExit);
        }

        void alertServerMessage(int result)
        {
            // The result integer is used directly as a LocalizationTag value, so each
            // SERVER_MESSAGE_ tag's number must equal its server code. For example, result 20009
            // shows the maintenance box with that tag's text.
            string message = Localization.Get((LocalizationTag)result);
            switch ((LocalizationTag)result)
            {
                // Three codes open their own boxes and do not use the message text; 20008 and
                // 20009 show the text with a disconnect callback.
                case LocalizationTag.SERVER_MESSAGE_20000:
                    UIMessageBox.showAddGold();
                    break;
                case LocalizationTag.SERVER_MESSAGE_20004:
                    UIMessageBox.showAddCash();
                    break;
                case LocalizationTag.SERVER_MESSAGE_20008:
                    UIMessageBox.showOk(message, Localization.Get(LocalizationTag.UI_MENU_OK), UIMessageBox.networkDisconnectClientUpdate);
                    break;
                case LocalizationTag.SERVER_MESSAGE_20009:
                    UIMessageBox.showOk(message, Localization.Get(LocalizationTag.UI_MENU_OK), UIMessageBox.networkDisconnectMaintenance);
                    break;
                case LocalizationTag.SERVER_MESSAGE_20029:
                    UIMessageBox.showAddInvenSlot();
                    break;
                default:
                    // a refusal: the player stays where he was (the name input for another name)
                    UIMessageBox.showOk(message, Localization.Get(LocalizationTag.UI_MENU_OK));
                    break;
            }
        }

        /// <summary>
        /// Does nothing outside the start scene.
        /// </summary>
        void setConnectionState(LocalizationTag tag)
        {
            StartScene startScene = FindObjectOfType<StartScene>();
            if (startScene != null)
            {
                startScene.setConnectionStateLabelText(Localization.Get(tag));
            }
        }

        // the fields any reply may carry
        void applyUserState(Dictionary<string, object> reply)
        {
            PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
            if (reply.ContainsKey("gold"))
            {
                info.gold = getInt(reply, "gold");
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);
            }
            if (reply.ContainsKey("cash"))
            {
                info.cash = getInt(reply, "cash");
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.cash);
            }
            if (reply.ContainsKey("ap"))
            {
                // The previous AP is kept in preApVal before the new value replaces it.
                info.preApVal = info.AP;
                info.AP = getInt(reply, "ap");
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.ap);
            }
            if (reply.ContainsKey("ap_charge_time"))
            {
                info.ApChargeTime = getInt(reply, "ap_charge_time");
            }
            if (reply.ContainsKey("exp"))
            {
                info.exp = getInt(reply, "exp");
                UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.exp);
            }
            if (reply.ContainsKey("ad_count"))
            {
                info.adCount = getInt(reply, "ad_count");
            }
            if (reply.ContainsKey("lobby_items"))
            {
                // The reply's list replaces the old one rather than merging with it. A row [3, 2]
                // sets lobbyItem[3] to 2.
                info.lobbyItem.Clear();
                foreach (object row in getArray(reply, "lobby_items"))
                {
                    int[] values = toInts(row);
                    info.lobbyItem[values[0]] = values[1];
                }
            }
            if (reply.ContainsKey("artifact_slots"))
            {
                // Each slot list is replaced with a new list built from the reply's ints.
                info.artifactList = new List<int>(toInts(reply["artifact_slots"]));
            }
            if (reply.ContainsKey("weapon_slots"))
            {
                info.weaponList = new List<int>(toInts(reply["weapon_slots"]));
            }
            if (reply.ContainsKey("posts"))
            {
                // Each post row holds 8 ints: id, string index, delete time, item type, then four
                // more values for InventoryGameItem.
                info.postList.Clear();
                foreach (object row in getArray(reply, "posts"))
                {
                    int[] values = toInts(row);
                    UIPostBoxInformation post = new UIPostBoxInformation();
                    post.id = values[0];
                    post.stringIndex = values[1];
                    // GetValidPostCount treats a deleteTime of 0 or less as having no time limit.
                    post.deleteTime = values[2];
                    // Post items are built with a null base item, unlike lobby gains, which use
                    // baseItem.
                    post.item = new InventoryGameItem(null, (ItemType)values[3], values[4], values[5], values[6], values[7]);
                    info.postList.Add(post);
                }
            }
        }

        /// <summary>
        /// data is the request's own dictionary, possibly null; the buy, levelup, compound and sell
        /// handlers read from it what was sent.
        /// </summary>
        void applyReply(PacketInfo packet, Dictionary<string, object> data, Dictionary<string, object> reply)
        {
            switch (packet)
            {
                // A successful id_check goes straight on to create_account.
                case PacketInfo.id_check: recvIdCheck(); break;
                case PacketInfo.create_account: recvCreateAccount(reply); break;
                case PacketInfo.login: recvLogin(reply); break;
                case PacketInfo.load_user_info: recvLoadUserInfo(reply); break;
                case PacketInfo.load_inventory: recvLoadInventory(reply); break;
                case PacketInfo.load_postal: recvLoadPostal(reply); break;
                case PacketInfo.load_quest_info: recvLoadQuestInfo(reply); break;
                case PacketInfo.load_stage_record: recvLoadStageRecord(reply); break;
                case PacketInfo.load_play_info: recvLoadPlayInfo(reply); break;
                case PacketInfo.load_event: recvLoadEvent(reply); break;
                case PacketInfo.load_ranking: recvLoadRanking(reply); break;
                case PacketInfo.buy_item: recvBuyItem(data, reply); break;
                case PacketInfo.purchase_inventory: PlayerBaseInformationManager.Instance.inventoryMaxCount = getInt(reply, "max_count"); break;
                case PacketInfo.levelup_item: recvLevelupItem(data, reply); break;
                case PacketInfo.compound_item: recvCompoundItem(data, reply); break;
                case PacketInfo.sell_item: recvSellItem(data); break;
                // Buying a character and levelling one up share a handler, because both replies
                // carry [id, level].
                case PacketInfo.buy_character:
                case PacketInfo.levelup_character: recvCharacter(reply); break;
                case PacketInfo.update_quest: recvUpdateQuest(reply); break;
                case PacketInfo.request_quest_reward: recvQuestReward(reply); break;
                case PacketInfo.receive_postal: recvReceivePostal(reply); break;
                case PacketInfo.start_game: recvStartGame(reply); break;
                case PacketInfo.stage_clear: recvStageClear(); break;
                case PacketInfo.end_game: recvEndGame(reply); break;
                case PacketInfo.exit_game: recvLoadEvent(reply); break; // its reply carries the attendance day too
                // The whole reply is handed to PlayerStatusManager.
                case PacketInfo.continue_game: PlayerStatusManager.Instance.ApplyContinueGameResult(reply); break;
                case PacketInfo.process_ad: recvProcessAd(reply); break;
                case PacketInfo.request_payload: recvRequestPayload(reply); break;
                case PacketInfo.add_cash: UIMessageBox.showOk(Localization.Get(LocalizationTag.UI_MESSAGE_PURCHASECOMPLETE), Localization.Get(LocalizationTag.UI_MENU_OK)); break;
                case PacketInfo.save_account: recvSaveAccount(reply); break;
                case PacketInfo.load_account: recvLoadAccount(reply); break;
                // buy_equip_slot, save_user: the common fields; regist_id: nothing
            }
        }

        #region Start scene chain

        /// <summary>
        /// Sends the current USER_NAME as user_name, so it has to be set before id_check is sent.
        /// </summary>
        void recvIdCheck()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("user_name", PlayerBaseInformationManager.Instance.USER_NAME);
            StartCoroutine(sendData(PacketInfo.create_account, data));
        }

        // the account that create_account / load_account answered, kept for the next log-in
        static void saveAccount(Dictionary<string, object> reply)
        {
            // Stores the account's id, unique id and public key in the player status, then saves
            // both the status data and PlayerPrefs.
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.userId, getInt(reply, "user_id"));
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.uniqueId, getString(reply, "unique_id"));
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.publicKey, getString(reply, "public_key"));
            PlayerStatusManager.Instance.SaveData();
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Expects the start scene to be loaded, because startScene is used without a null check.
        /// </summary>
        void recvCreateAccount(Dictionary<string, object> reply)
        {
            saveAccount(reply);

            // logs in as the start button does, with the saved account
            StartScene startScene = FindObjectOfType<StartScene>();
            NGUITools.SetActive(startScene.userNameInputPanel, false);
            startScene.OnStartGameButtonClick();
        }

        /// <summary>
        /// Records the login time in device local time, then asks for the user info.
        /// </summary>
        void recvLogin(Dictionary<string, object> reply)
        {
            PlayerBaseInformationManager.Instance.USER_NAME = getString(reply, "user_name");
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.lastLoginTime, DateTime.Now);
            setConnectionState(LocalizationTag.UI_MESSAGE_LOGIN_COMPLETE);
            StartCoroutine(sendData(PacketInfo.load_user_info, null));
        }

        /// <summary>
        /// Each character row is [index, level]; the character list and the levels are rebuilt from
        /// scratch.
        /// </summary>
        void recvLoadUserInfo(Dictionary<string, object> reply)
        {
            PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
            info.USER_NAME = getString(reply, "user_name");

            info.playerCharacList.Clear();
            info.characterLevels.Clear();
            foreach (object row in getArray(reply, "characters"))
            {
                int[] values = toInts(row);
                PlayerCharacter character = new PlayerCharacter();
                character.index = values[0];
                info.playerCharacList.Add(character);
                info.characterLevels[values[0]] = values[1];
            }
            setConnectionState(LocalizationTag.UI_MESSAGE_CHARACTERINFO_COMPLETE);

            StartCoroutine(sendData(PacketInfo.load_inventory, null));
        }

        /// <summary>
        /// Each item row holds the type and four constructor values, with exp at position 5.
        /// </summary>
        void recvLoadInventory(Dictionary<string, object> reply)
        {
            PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
            info.inventoryMaxCount = getInt(reply, "max_count");
            info.inventoryList.Clear();
            foreach (object row in getArray(reply, "items"))
            {
                int[] values = toInts(row);
                InventoryGameItem item = new InventoryGameItem(null, (ItemType)values[0], values[1], values[2], values[3], values[4]);
                item.exp = values[5];
                info.inventoryList.Add(item);
            }
            setConnectionState(LocalizationTag.UI_MESSAGE_INVENTORY_COMPLETE);

            StartCoroutine(sendData(PacketInfo.load_postal, null));
        }

        // the posts are read with the fields any reply may carry (applyUserState)
        void recvLoadPostal(Dictionary<string, object> reply)
        {
            // Moves straight on to the quest info.
            StartCoroutine(sendData(PacketInfo.load_quest_info, null));
        }

        /// <summary>
        /// Each quest row of three ints goes to Recorder before the stage record is requested.
        /// </summary>
        void recvLoadQuestInfo(Dictionary<string, object> reply)
        {
            recvQuests(reply);

            StartCoroutine(sendData(PacketInfo.load_stage_record, null));
        }

        void recvLoadStageRecord(Dictionary<string, object> reply)
        {
            // The reply has to carry max_scores, because the indexer, unlike getInt, has no
            // default.
            PlayerBaseInformationManager.Instance.maxScores = toInts(reply["max_scores"]);
            PlayerBaseInformationManager.Instance.maxNormalStageDifficulty = getInt(reply, "max_difficulty");

            StartCoroutine(sendData(PacketInfo.load_play_info, null));
        }

        /// <summary>
        /// Each dungeon row mixes types, so it is read as objects: the stage level as an int, and
        /// the open and close times as doubles.
        /// </summary>
        void recvLoadPlayInfo(Dictionary<string, object> reply)
        {
            List<SpecialDungeonInfo> dungeons = PlayerBaseInformationManager.Instance.specialDungeonInfoList;
            dungeons.Clear();
            foreach (object row in getArray(reply, "special_dungeons"))
            {
                object[] values = toObjects(row);
                SpecialDungeonInfo dungeon = new SpecialDungeonInfo();
                dungeon.stageLevel = Convert.ToInt32(values[0]);
                dungeon.openTime = Convert.ToDouble(values[1]);
                dungeon.closeTime = Convert.ToDouble(values[2]);
                dungeons.Add(dungeon);
            }

            // the first run goes through the tutorial, which goes on to the lobby
            PlayerStatusManager status = PlayerStatusManager.Instance;
            // The lobby is set to open in its plain state before the next scene is chosen.
            status.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.lobby);
            SceneNames next = SceneNames.Lobby;
            // The flag is cleared so the tutorial runs only once, with Lobby stored as the scene
            // to follow it; the status is saved before the scene loads so these values persist.
            if (status.getValue<bool>(PlayerStatusManager.PlayerStatus.firstTutorialScene) == true)
            {
                status.setValue(PlayerStatusManager.PlayerStatus.firstTutorialScene, false);
                status.setValue(PlayerStatusManager.PlayerStatus.afterTutorialScene, SceneNames.Lobby);
                next = SceneNames.Tutorial;
            }
            status.SaveData();
            PlayerPrefs.Save();
            SceneManager.LoadScene(next);
        }

        #endregion

        #region Lobby

        /// <summary>
        /// Used for both load_event and exit_game. Each part is skipped when its screen object is
        /// not in the scene.
        /// </summary>
        void recvLoadEvent(Dictionary<string, object> reply)
        {
            LobbyScene lobby = FindObjectOfType<LobbyScene>();
            if (lobby != null)
            {
                foreach (object notice in getArray(reply, "notices"))
                {
                    lobby.AddNotice(notice.ToString());
                }
                lobby.UpdateNoticeBoard();
            }

            UIAttendanceBoardListBox attendance = FindObjectOfType<UIAttendanceBoardListBox>();
            if (attendance != null)
            {
                attendance.day = getInt(reply, "attendance_day");
            }

            AdvertisementManager ad = FindObjectOfType<AdvertisementManager>();
            if (ad != null)
            {
                ad.CheckButtonEnable();
            }

            showAtLastPacket();
        }

        /// <summary>
        /// Called after load_event, exit_game and end_game.
        /// </summary>
        void showAtLastPacket()
        {
            LobbyScene lobby = FindObjectOfType<LobbyScene>();
            if (lobby != null)
            {
                lobby.ShowAtLastPacket();
            }
        }

        /// <summary>
        /// The whole reply is handed to the ranking list.
        /// </summary>
        void recvLoadRanking(Dictionary<string, object> reply)
        {
            UIRankingListManager ranking = FindObjectOfType<UIRankingListManager>();
            if (ranking != null)
            {
                ranking.LoadRanking(reply);
            }
        }

        void recvBuyItem(Dictionary<string, object> data, Dictionary<string, object> reply)
        {
            // the reply's gold less what checked boosters hold back until start_game (UILobbyGameReady gives it back first)
            PlayerBaseInformationManager.Instance.gold -= PlayerStatusManager.Instance.usedGoldToBuyLobbyItem;
            UIPlayerMoneyAp.UpdatePlayerMoneyAp(UIPlayerMoneyAp.playerMoneyApType.gold);

            // buy_index is read from the request, not from the reply.
            int buyIndex = getInt(data, "buy_index");
            // A random lobby item purchase returns here, and no item is added to the inventory.
            if (buyIndex == Constants.INDEX_SHOP_XML_BUY_RANDOMLOBBYITEM)
            {
                UIRandomLobbyItem randomLobbyItem = FindObjectOfType<UIRandomLobbyItem>();
                if (randomLobbyItem != null)
                {
                    randomLobbyItem.UpdateRandomLobbyItemInformation();
                }
                return;
            }

            // The item row starts with [type, uid, index, ...]; an etc-type row adds nothing to
            // the inventory.
            int[] values = toInts(reply["item"]);
            if ((ItemType)values[0] == ItemType.etc)
            {
                // gold, cash, AP: the header shows them (applyUserState)
                return;
            }
            // The index at position 2 selects the base item that gives the new item its name.
            InventoryGameItem item = new InventoryGameItem(baseItem(values[2]), (ItemType)values[0], values[1], values[2], values[3], values[4]);
            PlayerBaseInformationManager.Instance.inventoryList.Add(item);

            UIShopRandomEquipResult result = FindObjectOfType<UIShopRandomEquipResult>();
            if (result != null)
            {
                result.Show(item, buyIndex);
            }
        }

        // an item got in the lobby carries its name at once (the result and reward screens show it)
        static InventoryBaseItem baseItem(int index)
        {
            // Null when no UIInventory exists.
            return UIInventory.Instance != null ? UIInventory.Instance.GetBaseItem(index) : null;
        }

        // the materials are gone, the target has its new exp; the panel keeps the target for more
        void recvLevelupItem(Dictionary<string, object> data, Dictionary<string, object> reply)
        {
            // The material uids come from the request, and the target is found by the uid at reply
            // position 1. The target must still be in inventoryList.
            removeItems(toInts(data["materials"]));
            int[] values = toInts(reply["item"]);
            InventoryGameItem target = PlayerBaseInformationManager.Instance.inventoryList.Find(x => x.uid == values[1]);
            target.exp = values[5];
            if (UIInventoryWeaponLevelup.Instance != null)
            {
                UIInventoryWeaponLevelup.Instance.UpdateItemIcon(target, true);
            }
        }

        // the two items are gone, the one of the next grade is in the storage
        void recvCompoundItem(Dictionary<string, object> data, Dictionary<string, object> reply)
        {
            // The uids of the consumed items come from the request; the new item is built from the
            // reply row.
            removeItems(toInts(data["items"]));
            int[] values = toInts(reply["item"]);
            PlayerBaseInformationManager.Instance.inventoryList.Add(new InventoryGameItem(baseItem(values[2]), (ItemType)values[0], values[1], values[2], values[3], values[4]));
            if (UIInventoryWeaponCompound.Instance != null)
            {
                UIInventoryWeaponCompound.Instance.Clear();
            }
        }

        void recvSellItem(Dictionary<string, object> data)
        {
            removeItems(toInts(data["items"]));
            if (UIInventorySelling.Instance != null)
            {
                UIInventorySelling.Instance.Clear();
            }
        }

        static void removeItems(int[] uids)
        {
            // Removes every inventory item whose uid is in the list; uids not in the inventory are
            // ignored.
            PlayerBaseInformationManager.Instance.inventoryList.RemoveAll(x => Array.IndexOf(uids, x.uid) >= 0);
        }

        // a character bought (then owned and played) or levelled up: [id, level]
        void recvCharacter(Dictionary<string, object> reply)
        {
            PlayerBaseInformationManager info = PlayerBaseInformationManager.Instance;
            int[] values = toInts(reply["character"]);
            // A character id not seen before is added, marked as bought and selected; its level is
            // set in every case.
            if (info.characterLevels.ContainsKey(values[0]) == false)
            {
                PlayerCharacter character = new PlayerCharacter();
                character.index = values[0];
                info.playerCharacList.Add(character);
                PlayerStatusManager.Instance.lobbyCharacterBuyStates[values[0]] = true;
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.characterId, values[0]);
            }
            info.characterLevels[values[0]] = values[1];
            if (UIPlayerStatus.Instance != null)
            {
                UIPlayerStatus.Instance.UpdateCharacterStatus();
            }
        }

        /// <summary>
        /// Each quest row is three ints passed to Recorder in order.
        /// </summary>
        void recvQuests(Dictionary<string, object> reply)
        {
            foreach (object row in getArray(reply, "quests"))
            {
                int[] values = toInts(row);
                Recorder.In.RecvDataUpdateQuest(values[0], values[1], values[2]);
            }
        }

        void recvUpdateQuest(Dictionary<string, object> reply)
        {
            recvQuests(reply);
            // The badge is refreshed after the quests have been updated, so it reflects the new
            // states.
            updateQuestCount();
        }

        // the quest at its next step (its list item with it), the badge, the reward in the inventory and the receive box
        void recvQuestReward(Dictionary<string, object> reply)
        {
            recvQuests(reply);
            updateQuestCount();
            recvItems(reply);
        }

        // the quest badge: lit while a quest's reward is ready
        static void updateQuestCount()
        {
            // HasRewardReadyQuest checks every quest in the step table.
            LobbyScene lobby = FindObjectOfType<LobbyScene>();
            if (lobby != null && lobby.questCountViewer != null)
            {
                lobby.questCountViewer.UpdateCountUI(CartonUnityHelper.HasRewardReadyQuest(), string.Empty);
            }
        }

        // the posts' items got: the post box and its badge without them (the posts left came in applyUserState)
        void recvReceivePostal(Dictionary<string, object> reply)
        {
            // The items are added first; the count then uses the postList that applyUserState has
            // already replaced.
            recvItems(reply);

            UIPostBoxListManager postBox = FindObjectOfType<UIPostBoxListManager>();
            if (postBox != null)
            {
                postBox.Refresh();
            }
            LobbyScene lobby = FindObjectOfType<LobbyScene>();
            if (lobby != null && lobby.postCountViewer != null)
            {
                lobby.postCountViewer.UpdateCountUI(CartonUnityHelper.GetValidPostCount());
            }
        }

        // items got in the lobby: into the inventory (those with a uid) and shown in the receive box
        void recvItems(Dictionary<string, object> reply)
        {
            foreach (object row in getArray(reply, "items"))
            {
                int[] values = toInts(row);
                // Only rows with a uid above 0 go into the inventory, but the receive box is shown
                // every row.
                if (values[1] > 0)
                {
                    PlayerBaseInformationManager.Instance.inventoryList.Add(new InventoryGameItem(baseItem(values[2]), (ItemType)values[0], values[1], values[2], values[3], values[4]));
                }
            }

            UIReceiveItemBox receiveItemBox = FindObjectOfType<UIReceiveItemBox>();
            if (receiveItemBox != null)
            {
                // The raw items value from the reply is passed on unchanged.
                receiveItemBox.Show(reply["items"]);
            }
        }

        void recvEndGame(Dictionary<string, object> reply)
        {
            // The rewards are stored for the Lobby's reward screen; reward_score goes to
            // rewardTotalScore.
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardGold, getInt(reply, "reward_gold"));
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardExp, getInt(reply, "reward_exp"));
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.rewardTotalScore, getInt(reply, "reward_score"));

            // the items won: into the inventory (those with a uid), the reward list and, for a special stage, its one reward
            LobbyScene lobby = FindObjectOfType<LobbyScene>();
            UIPlayerRewardPoint rewardPoint = FindObjectOfType<UIPlayerRewardPoint>();
            foreach (object row in getArray(reply, "items"))
            {
                int[] values = toInts(row);
                if (values[1] > 0)
                {
                    PlayerBaseInformationManager.Instance.inventoryList.Add(new InventoryGameItem(baseItem(values[2]), (ItemType)values[0], values[1], values[2], values[3], values[4]));
                }
                if (lobby != null && lobby.uiRewardItemListMgr != null)
                {
                    lobby.uiRewardItemListMgr.Add((ItemType)values[0], values[1], values[2], values[3], values[4]);
                    if (rewardPoint != null)
                    {
                        // Overwritten on each row, so it ends up holding the last row's entry;
                        // with three items it is the third.
                        rewardPoint.oneRewardIteminfo = lobby.uiRewardItemListMgr.items[lobby.uiRewardItemListMgr.items.Count - 1];
                    }
                }
            }
            showAtLastPacket();
        }

        void recvProcessAd(Dictionary<string, object> reply)
        {
            // The items are only shown here; nothing is added to inventoryList.
            UIReceiveItemBox receiveItemBox = FindObjectOfType<UIReceiveItemBox>();
            if (receiveItemBox != null)
            {
                receiveItemBox.Show(reply["items"]);
            }

            AdvertisementManager ad = FindObjectOfType<AdvertisementManager>();
            if (ad != null)
            {
                ad.CheckButtonEnable();
            }
        }

        void recvRequestPayload(Dictionary<string, object> reply)
        {
            // The payload is set before the in-app purchase starts.
            EclipseLibManager.Instance.setPayload(getString(reply, "payload"));
            EclipseLibManager.Instance.startInAppBuyItem();
        }

        void recvSaveAccount(Dictionary<string, object> reply)
        {
            int linkedUser = getInt(reply, "linked_user");
            // When linked_user equals this account's id, the Facebook link belongs to this
            // account.
            if (linkedUser == PlayerBaseInformationManager.Instance.USER_ID)
            {
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.facebookLinkedUserId, linkedUser);
                UIOption option = FindObjectOfType<UIOption>();
                if (option != null)
                {
                    option.UpdateAccountSaveGuidanceLabel();
                }
                return;
            }

            // the Facebook id holds another account: the player chooses which one to keep
            UISignFacebookBox signFacebookBox = FindObjectOfType<UISignFacebookBox>();
            if (signFacebookBox != null)
            {
                UISignFbInfo info = new UISignFbInfo();
                info.userId = linkedUser;
                info.userName = getString(reply, "linked_name");
                info.exp = getInt(reply, "linked_exp");
                info.cash = getInt(reply, "linked_cash");
                // Only the first entry of infos is filled, with the other account.
                signFacebookBox.infos[0] = info;
                signFacebookBox.Show();
            }
        }

        void recvLoadAccount(Dictionary<string, object> reply)
        {
            // Records the loaded account as the linked one; saveAccount then stores its id and
            // keys.
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.facebookLinkedUserId, getInt(reply, "user_id"));
            saveAccount(reply);

            // back to the start, which logs in with the loaded account
            PlayerBaseInformationManager.Instance.reset();
            // The player information is reset before the Start scene loads.
            SceneManager.LoadScene(SceneNames.Start);
        }

        #endregion

        #region In game

        void recvStartGame(Dictionary<string, object> reply)
        {
            // The stage key is kept before the LoadPage scene is loaded.
            PlayerBaseInformationManager.Instance.currentStageInfo.stageKey = getString(reply, "stage_key");
            SceneManager.LoadScene(SceneNames.LoadPage);
        }

        void recvStageClear()
        {
            // Expects a Stage in the scene, because it is used without a null check.
            Stage stage = FindObjectOfType<Stage>();
            // a special stage (a dungeon of the boss raid list) is a run of its own; normal stages go on to the next level
            if (SceneManager.getStageLevelInfo()._type != StageType.special && stage.checkNextStage() == true)
            {
                stage.enterNextStage();
            }
            else
            {
                // a special stage's clear: the Lobby's reward shows its success
                if (SceneManager.getStageLevelInfo()._type == StageType.special)
                {
                    PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.specialStageResult, true);
                }
                PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.reward);
                stage.enterLobby();
            }
        }

        #endregion

        #region Reply values (JsonFx shapes: int / long / double, typed arrays)

        /// <summary>
        /// A missing key or a null value gives 0. A double is rounded to even, so 2.5 gives 2; a
        /// long outside the int range throws.
        /// </summary>
        static int getInt(Dictionary<string, object> dic, string key)
        {
            object value;
            dic.TryGetValue(key, out value);
            return Convert.ToInt32(value);
        }

        /// <summary>
        /// A missing key or a null value gives an empty string.
        /// </summary>
        static string getString(Dictionary<string, object> dic, string key)
        {
            object value;
            dic.TryGetValue(key, out value);
            return Convert.ToString(value);
        }

        static object[] getArray(Dictionary<string, object> dic, string key)
        {
            object value;
            dic.TryGetValue(key, out value);
            return toObjects(value);
        }

        /// <summary>
        /// Anything that is not an array, including null or an object, gives an empty array. A
        /// typed array such as int[] {1, 2} is copied into object[] {1, 2}.
        /// </summary>
        static object[] toObjects(object value)
        {
            Array array = value as Array;
            if (array == null)
            {
                return new object[0];
            }
            object[] objects = new object[array.Length];
            Array.Copy(array, objects, array.Length);
            return objects;
        }

        /// <summary>
        /// Converts each element with Convert.ToInt32, so the rounding and overflow rules of getInt
        /// apply to every element.
        /// </summary>
        static int[] toInts(object value)
        {
            object[] objects = toObjects(value);
            int[] ints = new int[objects.Length];
            for (int i = 0; i < objects.Length; ++i)
            {
                ints[i] = Convert.ToInt32(objects[i]);
            }
            return ints;
        }

        #endregion
    }
}
