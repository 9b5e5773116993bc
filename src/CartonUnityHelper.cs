using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;

/// <summary>
/// Shared helpers.
/// </summary>
public static class CartonUnityHelper
{
	const string KEY_LANGUAGE = "Language";

	const int NICKNAME_LENGTH_MIN = 2;
	const int NICKNAME_LENGTH_MAX = 8;

	// the game view in world coordinates
	const float GAME_VIEW_LEFT = -17f;
	const float GAME_VIEW_RIGHT = 17f;
	const float GAME_VIEW_BOTTOM = -18f;
	const float GAME_VIEW_TOP = 42f;

	const float BGM_FADE_TIME = 1f;

	#region Language
	/// <summary>
	/// The saved language (else the device's, English if not supported). apply saves it and sets NGUI's Localization to it.
	/// </summary>
	public static string LanguageSetting(bool apply = false)
	{
		// A stored value that names no ApplyLocalization member, including none saved at all,
		// falls back to the device language.
		string lang = PlayerPrefs.GetString(KEY_LANGUAGE, string.Empty);
		if (!Enum.IsDefined(typeof(ApplyLocalization), lang))
		{
			// Only Korean, Japanese and Chinese have their own language here; every other system
			// language gets English.
			switch (Application.systemLanguage)
			{
			case SystemLanguage.Korean:
				lang = ApplyLocalization.Korean.ToString();
				break;
			case SystemLanguage.Japanese:
				lang = ApplyLocalization.Japanese.ToString();
				break;
			case SystemLanguage.Chinese:
				lang = ApplyLocalization.Chinese.ToString();
				break;
			default:
				lang = ApplyLocalization.English.ToString();
				break;
			}
		}

		// Without apply nothing is written, so the fallback is worked out again on every call.
		if (apply)
		{
			PlayerPrefs.SetString(KEY_LANGUAGE, lang);
			PlayerPrefs.Save();
			Localization.language = lang;
		}
		return lang;
	}
	#endregion

	#region Account
	/// <summary>
	/// Whether the nickname (trimmed) is NICKNAME_LENGTH_MIN to NICKNAME_LENGTH_MAX long; if not, a message box says so.
	/// </summary>
	public static bool IsCorrectUserNickNameLength(string nickName)
	{
		// Null or empty counts as length 0 and fails. Surrounding spaces don't count, so "  ab "
		// has length 2 and passes.
		int length = string.IsNullOrEmpty(nickName) ? 0 : nickName.Trim().Length;
		if (NICKNAME_LENGTH_MIN <= length && length <= NICKNAME_LENGTH_MAX)
		{
			return true;
		}

		// The localized text gets NICKNAME_LENGTH_MIN as {0} and NICKNAME_LENGTH_MAX as {1}.
		UIMessageBox.showOk(string.Format(Localization.Get(LocalizationTag.UI_MESSAGE_NICKNAME_WRONGLENGTH), NICKNAME_LENGTH_MIN, NICKNAME_LENGTH_MAX),
			Localization.Get(LocalizationTag.UI_MENU_OK), null);
		return false;
	}

	/// <summary>
	/// Deletes the local save data (the account too), keeping the language and the terms agreement.
	/// </summary>
	public static void ResetLocalData()
	{
		// Both kept values are read before deleteAllData wipes them.
		string lang = PlayerPrefs.GetString(KEY_LANGUAGE, string.Empty);
		bool termsOk = PlayerStatusManager.Instance.getValue<bool>(PlayerStatusManager.PlayerStatus.termsAndConditionsOk);
		PlayerStatusManager.Instance.deleteAllData();
		// The data is reloaded after the wipe and before the kept values are set back, so SaveData
		// writes them into the fresh data.
		PlayerStatusManager.Instance.LoadData();
		// With no saved language nothing is written back, and LanguageSetting keeps using the
		// device language.
		if (!string.IsNullOrEmpty(lang))
		{
			PlayerPrefs.SetString(KEY_LANGUAGE, lang);
		}
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.termsAndConditionsOk, termsOk);
		PlayerStatusManager.Instance.SaveData();
		PlayerPrefs.Save();
	}
	#endregion

	#region Sound
	/// <summary>
	/// Play lists already handed to the current MasterAudio. A name in here is never created twice.
	/// </summary>
	static HashSet<BgmPlayListNames> createdPlayLists = new HashSet<BgmPlayListNames>();

	/// <summary>
	/// A new scene has its own MasterAudio: play lists are made again.
	/// </summary>
	public static void ResetMasterAudioCheck()
	{
		createdPlayLists.Clear();
	}

	public static void MasterAudioCreatePlayList(BgmPlayListNames playListName, BgmFileNames[] clipNames)
	{
		// A repeated name is ignored even when clipNames differ from the first call.
		if (createdPlayLists.Contains(playListName))
		{
			return;
		}

		MasterAudio.Playlist playList = new MasterAudio.Playlist();
		playList.playlistName = playListName.ToString();
		foreach (BgmFileNames clipName in clipNames)
		{
			MasterAudio.MusicSetting song = new MasterAudio.MusicSetting();
			song.songName = clipName.ToString();
			playList.MusicSettings.Add(song);
		}
		MasterAudio.CreatePlaylist(playList, false);
		createdPlayLists.Add(playListName);
	}

	public static int GetBgmPlayListClipCount(BgmPlayListNames playListName)
	{
		// Gives 0 when the play list was not created in this scene's MasterAudio.
		MasterAudio.Playlist playList = MasterAudio.GrabPlaylist(playListName.ToString(), false);
		return playList != null ? playList.MusicSettings.Count : 0;
	}

	/// <summary>
	/// Plays the clipIndex-th song of the play list at full volume (a fade-out of StopBgm leaves it at 0); isLoop repeats that song.
	/// </summary>
	public static void PlayBgm(BgmPlayListNames playListName, int clipIndex = 0, bool isLoop = false)
	{
		MasterAudio.Playlist playList = MasterAudio.GrabPlaylist(playListName.ToString(), false);
		// An unknown play list or an index outside 0..Count-1 plays nothing and leaves the current
		// music as it is.
		if (playList == null || clipIndex < 0 || clipIndex >= playList.MusicSettings.Count)
		{
			return;
		}

		MasterAudio.MusicSetting song = playList.MusicSettings[clipIndex];
		// isLoop is set on the play list's own MusicSetting, so it stays set for later plays of
		// that song.
		song.isLoop = isLoop;
		// The volume goes back to 1 at once (a 0 s fade) before the switch, because a StopBgm
		// fade-out leaves it at 0.
		MasterAudio.FadePlaylistToVolume(1f, 0f);
		MasterAudio.ChangePlaylistByName(playList.playlistName, false);
		MasterAudio.TriggerPlaylistClip(song.songName);
	}

	public static void StopBgm(bool fadeOut)
	{
		if (fadeOut)
		{
			// Only the volume is faded, to 0 over BGM_FADE_TIME seconds. It stays at 0 until
			// PlayBgm sets it back.
			MasterAudio.FadePlaylistToVolume(0f, BGM_FADE_TIME);
		}
		else
		{
			MasterAudio.StopPlaylist();
		}
	}

	public static void MasterAudioFireCustomEvent(string eventName, Vector3 position)
	{
		MasterAudio.FireCustomEvent(eventName, position);
	}
	#endregion

	#region UI
	public static void ChangeIconImage(ImageTag imageTag, UISprite sprite)
	{
		ChangeIconImage(imageTag.ToString(), sprite);
	}

	/// <summary>
	/// Shows the image tag's sprite; a tag without image (none) hides the sprite.
	/// </summary>
	public static void ChangeIconImage(string imageTag, UISprite sprite)
	{
		if (sprite == null)
		{
			return;
		}

		UIAtlas atlas;
		string spriteName;
		ImageManager.Get(imageTag, out atlas, out spriteName);
		// A null atlas keeps the sprite's current atlas, and only the sprite name changes.
		if (atlas != null)
		{
			sprite.atlas = atlas;
		}
		sprite.spriteName = spriteName;
		// An empty sprite name hides the sprite instead of drawing a blank one.
		sprite.enabled = !string.IsNullOrEmpty(spriteName);
	}

	public static void SetButtonEnable(GameObject button, bool enable)
	{
		if (button == null)
		{
			return;
		}

		UIButton uiButton = button.GetComponent<UIButton>();
		if (uiButton != null)
		{
			uiButton.isEnabled = enable;
		}
	}

	/// <summary>
	/// An item's icon: image, grade, amount text ("x amount" if showAmount and not a weapon or artifact), name.
	/// </summary>
	public static void CheckUIEquipmentIconInformation(InventoryGameItem item, ref UIAtlas atlas, ref string spriteName, ref int grade,
		ref string amountText, ref string nameText, bool showAmount = true)
	{
		// Every output is reset first, so a null item or an index missing from the item table
		// leaves them empty or 0.
		atlas = null;
		spriteName = string.Empty;
		grade = 0;
		amountText = string.Empty;
		nameText = string.Empty;
		if (item == null)
		{
			return;
		}

		ItemElement element;
		if (ItemContainer.Instance._itemTable.TryGetValue(item.index, out element))
		{
			ImageManager.Get(element._imageTag, out atlas, out spriteName);
		}
		grade = item.grade;
		nameText = item.name;
		// Weapons, artifacts and amounts of 0 or less get no amount text. For example, amount
		// 12345 gives "x 12,345".
		if (showAmount && item.currentType != ItemType.weapon && item.currentType != ItemType.artifact && item.amount > 0)
		{
			amountText = string.Format("x {0}", SeperatedPointString(item.amount));
		}
	}

	public static void CheckUIEquipmentIconInformation(InventoryGameItem item, ref UIAtlas atlas, ref string spriteName, ref IMAGEQUALITY quality,
		ref string amountText, ref string nameText)
	{
		int grade = 0;
		CheckUIEquipmentIconInformation(item, ref atlas, ref spriteName, ref grade, ref amountText, ref nameText);
		// The grade is cast straight to IMAGEQUALITY by its number. The amount is always shown in
		// this overload.
		quality = (IMAGEQUALITY)grade;
	}

	/// <summary>
	/// Tooltip texts: name, the item table's description, and for a weapon its attack at its level.
	/// </summary>
	public static void GetItemTooltipString(InventoryGameItem item, out string name, out string description, out string attack)
	{
		name = item.name;
		description = string.Empty;
		attack = string.Empty;

		ItemElement element;
		if (ItemContainer.Instance._itemTable.TryGetValue(item.index, out element))
		{
			description = Localization.Get(element._description);
		}

		// Only weapons get an attack text.
		if (item.currentType != ItemType.weapon)
		{
			return;
		}
		weaponBaseInfo baseInfo = WeaponBaseInfoContainer.Instance.getWeaponBaseInfo(item.index, item.grade);
		if (baseInfo == null)
		{
			return;
		}
		// The level that the exp reaches is capped at the grade's level-up maximum.
		int level = Mathf.Min(WeaponLevelupContainer.Instance.GetLevel(item.exp), EquipStoreContainer.Instance.getLevelupMax(ItemType.weapon, item.grade));
		// Level 1 has the base damage, and each level above it adds the per-level damage. For
		// example, base 100 with 5 per level at level 4 gives 100 + 5 * 3 = 115.
		float damage = baseInfo.bulletDamage + WeaponLevelDamageContainer.Instance.getDamagePerLevel(item.index, item.grade) * (level - 1);
		// The damage is rounded half away from zero before grouping, so 114.5 becomes "115".
		attack = SeperatedPointString((long)Round(damage));
	}

	public static int GetValidPostCount()
	{
		// UtcNow is moved 9 hours ahead to compare against deleteTime, which is in the server's
		// Korean time.
		double now = ConvertToUnixTimeStampKorea(DateTime.UtcNow.AddHours(9));
		int count = 0;
		foreach (UIPostBoxInformation post in PlayerBaseInformationManager.Instance.postList)
		{
			// deleteTime 0 or less: no time limit
			if (post != null && (post.deleteTime <= 0 || post.deleteTime > now))
			{
				count++;
			}
		}
		return count;
	}

	public static bool HasRewardReadyQuest()
	{
		foreach (int questId in QuestContainer.Instance._StepTable.Keys)
		{
			if (UIAchievementListManager.CheckUIQuestState(questId) == UIQuestState.State.rewardReady)
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region Stage
	public static string StageDifficultyString(StageDifficulty difficulty)
	{
		switch (difficulty)
		{
		case StageDifficulty.easy:
			return Localization.Get(LocalizationTag.UI_EASY);
		case StageDifficulty.normal:
			return Localization.Get(LocalizationTag.UI_NORMAL);
		case StageDifficulty.hard:
			return Localization.Get(LocalizationTag.UI_HARD);
		default:
			return string.Empty;
		}
	}

	public static string SpecialStageDiffString(StageDifficulty difficulty)
	{
		switch (difficulty)
		{
		case StageDifficulty.easy:
			return Localization.Get(LocalizationTag.UI_NIGHTMARE);
		case StageDifficulty.normal:
			return Localization.Get(LocalizationTag.UI_HELL);
		case StageDifficulty.hard:
			return Localization.Get(LocalizationTag.UI_MANIAC);
		default:
			return string.Empty;
		}
	}

	public static LocalizationTag BossRaidStageNameLocalTag(int stageLevel)
	{
		// Stage levels map onto consecutive tags from FLAME to ABYSS, so those tags must stay
		// contiguous in LocalizationTag. Any other level falls back to the raid title.
		if (stageLevel < 0 || stageLevel > LocalizationTag.UI_BOSSRAID_STAGE_ABYSS - LocalizationTag.UI_BOSSRAID_STAGE_FLAME)
		{
			return LocalizationTag.UI_BOSSRAID_TITLE;
		}
		// For example, level 0 gives UI_BOSSRAID_STAGE_FLAME and level 1 gives the tag right after
		// it.
		return LocalizationTag.UI_BOSSRAID_STAGE_FLAME + stageLevel;
	}

	/// <summary>
	/// Lists the rewards found only in this boss raid stage (in no other special stage's reward box).
	/// </summary>
	public static void BossRaidStageSpecificItemIdx(int stageLevel, List<RandomBoxItemInfoElement> items, List<int> specificItemIndexList)
	{
		// The caller's list is cleared first, so its old contents are lost.
		specificItemIndexList.Clear();

		HashSet<int> otherStageItems = new HashSet<int>();
		// Gathers every item in the special reward box of every other stage, at all three
		// difficulties.
		for (int level = 0; level < Constants.STAGE_MAX_COUNT; level++)
		{
			if (level == stageLevel)
			{
				continue;
			}
			// The loop relies on easy through hard being consecutive values of StageDifficulty.
			for (StageDifficulty diff = StageDifficulty.easy; diff <= StageDifficulty.hard; diff++)
			{
				StageRewardElement reward = StageRewardXml.GetStageReward(StageType.special, diff, level);
				RandomBoxItemElement box = reward != null ? RandomBoxItemXml.GetRandomBoxItem(reward.reward_item) : null;
				if (box == null)
				{
					continue;
				}
				foreach (RandomBoxItemInfoElement info in box.items)
				{
					otherStageItems.Add(info.item_index);
				}
			}
		}

		foreach (RandomBoxItemInfoElement info in items)
		{
			// Null entries are skipped, and a repeated index is listed once, in the order it was
			// first seen.
			if (info != null && !otherStageItems.Contains(info.item_index) && !specificItemIndexList.Contains(info.item_index))
			{
				specificItemIndexList.Add(info.item_index);
			}
		}
	}

	public static bool OutOfGameView(Vector3 position)
	{
		// A point exactly on an edge counts as inside the view.
		return position.x < GAME_VIEW_LEFT || GAME_VIEW_RIGHT < position.x
			|| position.y < GAME_VIEW_BOTTOM || GAME_VIEW_TOP < position.y;
	}

	/// <summary>
	/// An NPC above or below the game view may not fire.
	/// </summary>
	public static bool safetyDeviceLock(float positionY)
	{
		// Only the vertical range is checked, and x plays no part.
		return positionY < GAME_VIEW_BOTTOM || GAME_VIEW_TOP < positionY;
	}
	#endregion

	#region Format
	/// <summary>
	/// Unix time in seconds of a DateTime already moved to Korean time (UTC+9), as the server's times are.
	/// </summary>
	public static double ConvertToUnixTimeStampKorea(DateTime date)
	{
		// The date is not converted. Its fields are counted as if they were UTC, so a date already
		// moved 9 hours ahead gives seconds on Korean time.
		return (date - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	/// <summary>
	/// Rounds to the nearest whole number, halves away from zero.
	/// </summary>
	public static float Round(float value)
	{
		// Plain Math.Round rounds halves to even. AwayFromZero turns 2.5 into 3 and -2.5 into -3.
		return (float)Math.Round(value, MidpointRounding.AwayFromZero);
	}

	/// <summary>
	/// The number with a comma every three digits.
	/// </summary>
	public static string SeperatedPointString(long value)
	{
		// InvariantCulture keeps the comma as separator on every device locale. For example,
		// 1234567 gives "1,234,567", 0 gives "0" and -1234 gives "-1,234".
		return value.ToString("#,0", CultureInfo.InvariantCulture);
	}
	#endregion

	#region Tween
	public static Ease getEase(CartonActionEnums.cEaseType easeType)
	{
		Ease ease;
		// Matching is by exact member name. A cEaseType with no Ease of the same name becomes
		// Linear.
		return Enum.TryParse(easeType.ToString(), out ease) ? ease : Ease.Linear;
	}

	public static LoopType getLoopType(CartonActionEnums.cLoopType loopType)
	{
		LoopType type;
		// Matching is by exact member name. A cLoopType with no LoopType of the same name becomes
		// Restart.
		return Enum.TryParse(loopType.ToString(), out type) ? type : LoopType.Restart;
	}
	#endregion
}
