// The stages in play through the Player's scene files (LoadPage, InGame) and the game's own code.
// Most tests load the data once (CARTONScene from the server stand-in's CDN) and enter a stage as a start from the Lobby
// leaves it (stage info, character); those that need the server's answers (stage_clear, continue_game) log in and start
// from the Lobby's ready panel. Plus the rules: damage by weapon level, score with combo, buff timing, burst gauge.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InGameTests : GameTest, IClassFixture<GameTest.Server>
{
	public InGameTests(Server server)
	{
		Connect(server, "CARTONScene", "Start", "Lobby", "LoadPage", "InGame");
		// Pause and death tests leave the time scale at 0, so each test starts from 1.
		Time.timeScale = 1;
	}

	/// <summary>
	/// Waits at most max frames for the named scene to be the loaded one.
	/// </summary>
	static bool Reaches(string scene, int max = 3000) { return FramesUntil(() => Application.loadedLevelName == scene, max); }
	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	/// <summary>
	/// Type.GetField does not return private fields declared on a base class, so the loop walks up
	/// until some type in the chain declares the name. If none does, t becomes null and the call
	/// throws.
	/// </summary>
	static object Field(object o, string name)
	{
		Type t = o.GetType();
		while (t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance) == null) t = t.BaseType;
		return t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
	}
	/// <summary>
	/// The score as ScoreManager holds it, read from its private field before any HUD rounding.
	/// </summary>
	static float Score { get { return (float)typeof(ScoreManager).GetField("_playData_score", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<ScoreManager>()); } }
	static pveCharacterHp Player { get { return Find<pveCharacterHp>(); } }

	// a stage as the Lobby's start leaves it: the data loaded, the stage and the character chosen; LoadPage, then InGame
	static bool loaded;
	Stage Play(StageType type = StageType.normal, int level = 0, int character = 1)
	{
		// The Lobby is loaded as an empty scene, so loading it on the line below brings in none of
		// its objects.
		PlayerLoop.Scenes["Lobby"] = () => { };
		if (!loaded) { PlayerLoop.LoadScene("CARTONScene"); Assert.True(Reaches("Start"), log.ToString()); loaded = true; }
		SceneManager.LoadScene(SceneNames.Lobby); // the Lobby's tables
		Frames(1);
		// The chosen character is given level 1 before the stage is built from it.
		PlayerBaseInformationManager.Instance.characterLevels[character] = 1;
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.characterId, character);
		SceneManager.LoadStageInfo(new StageLevelInfo { _type = type, _difficulty = StageDifficulty.easy, _level = level });
		PlayerLoop.LoadScene("LoadPage");
		Assert.True(Reaches("InGame"), log.ToString());
		// The stage's first frames run here, and any exception logged on the way in fails the
		// test.
		Frames(3);
		Assert.False(log.ToString().Contains("Exception"), log.ToString());
		return Find<Stage>();
	}

	// a new account logs in and starts the first easy stage (or the first special dungeon's) from the Lobby's ready panel
	// or in free play with the next character, not owned
	void LogInAndStart(bool freePlay = false, bool special = false)
	{
		PlayerLoop.LoadScene("CARTONScene");
		Assert.True(Reaches("Start"), log.ToString());
		loaded = true;
		Enter();
		if (freePlay)
		{
			// Dragging the character list left moves to the next character, one the new account
			// does not own.
			GameObject.Find("UIPanelOpenManager/UICharacterListManager").SendMessage("OnDrag", new Vector2(-80, 0));
			GameObject.Find("UIPanelOpenManager/UIPlayerStatus/FreePlayButton").SendMessage("OnClick");
			Assert.Equal(Localization.Get(LocalizationTag.UI_MENU_FREEPLAY), Text("UIPanelOpenManager/ReadyPanel/Title"));
		}
		else
		{
			GameObject.Find("UIPanelOpenManager/LobbyPanel/PlayButton").GetComponent<UIPanelOpen>().OnClick();
			if (special) // the stage type panel's special dungeon button, then the first of the dungeons open (load_play_info)
			{
				GameObject.Find("UIPanelOpenManager/StageTypePanel/SpecialDungeonButton").SendMessage("OnClick");
				Frames(2);
				GameObject.Find("UIPanelOpenManager/UIBossRaidListManager/0").SendMessage("OnClick");
			}
			else Find<UILobbyGameReady>().StageTypeScenarioModeButtonClick();
		}
		GameObject.Find("UIPanelOpenManager/ReadyPanel/StartEasy").SendMessage("OnClick");
		Assert.True(Reaches("LoadPage"), log.ToString());
	}

	// a last hit (unless the game's own bullets made it already): the continue panel is open
	static bool Dies()
	{
		// If the stage's own bullets have already killed the player, the continue panel is open
		// and nothing more is done.
		if (UIPanelOpenManager.getPanelOpenState() == UIPanelOpenManager.panelOpenState.inGameContiue) return true;
		// With 1 hp, the 15 damage is lethal. The method returns false because the hit may land
		// while the player is still blinking and be ignored, so the caller tries again next frame.
		Player.PlayerHpCur = 1;
		Player.Hurt(15);
		return false;
	}

	[Fact]
	public void TheStageLoadsComesPieceByPieceInDataOrderIsClearedAndGoesOnThenBackToTheLobby()
	{
		LogInAndStart();
		Assert.True(Reaches("InGame"), log.ToString());
		// the stage's, the character's and the shared bundles are loaded
		foreach (string asset in new[] { "npc_air_01", "AlonsoBullet", "r_SharedBullet" }) Assert.NotNull(ManagedAssetManager.getAsset(asset));
		Stage stage = Find<Stage>();
		StageElement[] pieces = StageContainer.Instance.getStage(SceneManager.getStageLevelInfo()).elementList;

		// the pieces come in the data's order, spawners spawn npcs which move (by their FSM templates)
		var seen = new List<string>();
		var moved = new HashSet<string>();
		var first = new Dictionary<R_NpcStatus, Vector3>();
		var below = new Dictionary<R_NpcStatus, int>();
		R_BackgroundManager background = Find<R_BackgroundManager>();
		Transform ground = null;
		float y = 0;
		int frames = 0;
		string score = null, gold = null;
		// The cap of 4000 frames is about 67 s. The loop ends earlier when the stage clear leaves
		// InGame.
		while (Application.loadedLevelName == "InGame" && frames++ < 4000)
		{
			if (frames == 1) // R_BackgroundManager scrolls the stage's landforms or, on a one-map stage, its background
			{
				// A one-map stage has no landform list, so the ?? falls back to the background
				// list.
				ground = ((List<Transform>)Field(background, "landformTransformList") ?? (List<Transform>)Field(background, "backgroundTransformList"))[0];
				y = ground.localPosition.y;
			}
			// At frame 240, 4 s in, the ground has to have moved down more than one unit.
			if (frames == 240) Assert.True(ground.localPosition.y < y - 1, "the ground did not scroll");
			// The HUD is read before each frame, because the clear switches scenes and the last
			// values before leaving are the ones checked.
			score = Text("UI/Hud/Score");
			gold = Text("UI/Hud/Gold");
			PlayerLoop.Frame();
			// A piece is recorded only when it differs from the last one recorded, so the list can
			// be compared in order with the data's pieces.
			if (stage.curStagePieceName != null && (seen.Count == 0 || seen[seen.Count - 1] != stage.curStagePieceName)) seen.Add(stage.curStagePieceName);
			foreach (R_NpcStatus npc in UnityEngine.Object.FindObjectsOfType<R_NpcStatus>())
			{
				if (!first.ContainsKey(npc)) first[npc] = npc.transform.position;
				else if (Vector3.Distance(first[npc], npc.transform.position) > 3) moved.Add(npc.loadNpcName);
				// one gone below the screen is taken back to the pool
				if (npc.transform.position.y >= -12) below.Remove(npc);
				else Assert.True((below[npc] = below.GetValueOrDefault(npc) + 1) < 300, npc.name + " left below the screen at " + npc.transform.position);
			}
		}
		Assert.Equal(pieces.Select(p => p.stagePieceName), seen);
		Assert.True(moved.Count >= 2, string.Join(",", moved));

		// kills were scored and shown; the boss's death cleared the stage: stage_clear, then the next stage
		Assert.True(Sent("stage_clear"), server.Output);
		Assert.True(int.Parse(score.Replace(",", "")) > 500000 && int.Parse(gold) > 0, score + " " + gold); // the boss alone is 500,000
		Assert.True(Reaches("InGame"), log.ToString());
		// Level 0 was cleared, so the stage now playing is level 1.
		Assert.Equal(1, SceneManager.getStageLevelInfo()._level);
		// the cleared stage's score and gold are kept: the next stage goes on from them
		Func<float> kept = () => ((float[])PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore))[0];
		Func<int> keptGold = () => PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameGold);
		Assert.True(kept() >= int.Parse(score.Replace(",", "")) && keptGold() >= int.Parse(gold), kept() + " " + keptGold());
		Frames(2);
		Assert.Equal(CartonUnityHelper.SeperatedPointString((int)kept()), Text("UI/Hud/Score"));
		Assert.Equal(CartonUnityHelper.SeperatedPointString(keptGold()), Text("UI/Hud/Gold"));
		float firstStageScore = kept();

		// the last stage cleared goes back to the Lobby, which shows the run's reward: its score, exp and gold, which the
		// header's gold goes up by
		SceneManager.getStageLevelInfo()._level = Constants.STAGE_MAX_COUNT - 1;
		int before = PlayerBaseInformationManager.Instance.gold;
		Find<Stage>().stageEnd(false);
		Assert.True(Reaches("Lobby"), log.ToString());
		Assert.True(FramesUntil(() => Sent("end_game"), 3000), server.Output);
		Assert.True(FramesUntil(() => GameObject.Find("UIPanelOpenManager/RewardPanel/Score") != null && Text("UIPanelOpenManager/RewardPanel/Score") != "", 600));
		Assert.True(kept() >= firstStageScore);
		Assert.Equal(CartonUnityHelper.SeperatedPointString((int)kept()), Text("UIPanelOpenManager/RewardPanel/Score"));
		int total = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.rewardTotalScore);
		Assert.True(total >= kept(), total + " " + kept()); // and the max combo and chain kill
		// Exp is the total score over 100, so a total of 612,345 shows 6,123.
		Assert.Equal(CartonUnityHelper.SeperatedPointString(total / 100), Text("UIPanelOpenManager/RewardPanel/Exp"));
		Assert.Equal(CartonUnityHelper.SeperatedPointString(keptGold()), Text("UIPanelOpenManager/RewardPanel/Gold"));
		// Gold won as a reward item of type etc, index 1, also goes into the header's gold.
		int drawn = Find<LobbyScene>().uiRewardItemListMgr.items.Where(i => i.item.currentType == ItemType.etc && i.item.index == 1).Sum(i => i.item.amount); // a reward item of gold
		string header = CartonUnityHelper.SeperatedPointString(before + keptGold() + drawn);
		Assert.True(FramesUntil(() => Text("UIPanelOpenManager/Header/Gold") == header), Text("UIPanelOpenManager/Header/Gold") + " " + header);

		// the background turned off and on again: its clouds go on drifting, each one's tween started over when it ends
		stage = Play();
		Player.gameObject.SetActive(false); // no fire of its own: no boss falls and no clear comes while the cloud drifts
		background = Find<R_BackgroundManager>();
		background.gameObject.SetActive(false);
		background.gameObject.SetActive(true);
		// The first child that has a tween running is the cloud that is watched.
		Transform cloud = Enumerable.Range(0, background.transform.childCount).Select(i => background.transform.GetChild(i)).First(c => DG.Tweening.DOTween.TweensByTarget(c, false) != null);
		DG.Tweening.Tween drift = DG.Tweening.DOTween.TweensByTarget(cloud, false)[0];
		// A finished drift is replaced by a new tween. The ?. covers a frame where the cloud has
		// none.
		Assert.True(FramesUntil(() => DG.Tweening.DOTween.TweensByTarget(cloud, false)?[0] != drift, 2400)); // its end
		Assert.Equal("InGame", Application.loadedLevelName);
		Assert.NotNull(DG.Tweening.DOTween.TweensByTarget(cloud, false));
		Assert.DoesNotContain("Exception", log.ToString());

		// a stage of two parts, each up to its boss: the next load goes on after the first boss, not at it again
		var queued = (Queue<StageElement>)Field(stage, "stageInfo");
		int count = queued.Count;
		StageElement[] part = stage.loadData.elementList;
		// The part's pieces are doubled, as for a stage of two parts. loadStagePiece then queues
		// the second copy after whatever is already queued.
		stage.loadData = new StageData { name = stage.loadData.name, elementList = part.Concat(part).ToArray() };
		stage.loadStagePiece();
		Assert.Equal(part.Select(p => p.stagePieceName), queued.Skip(count).Select(p => p.stagePieceName));
	}

	[Fact]
	public void TouchesAndDragsMoveThePlayerAndItStaysOnTheScreen()
	{
		Play();
		Transform player = Player.transform;
		Rect view = Find<PlayerMove>().getCameraView();
		Vector3 start = player.position;
		// In screen pixels the drag goes right by 100 and its y falls by 100, and the player is
		// expected to move right and down.
		Input.Drag(360, 640, 460, 540);
		Frames(15);
		Assert.True(player.position.x > start.x + 1 && player.position.y < start.y - 1, player.position.ToString());
		Assert.Equal("MoveR", Field(Find<PlayerMove>(), "_moveState").ToString()); // from idle, the move right animation's state
		// The drags keep pushing toward one corner, and the player has to stop inside the camera
		// view, near its right edge.
		for (int i = 0; i < 15; i++) { Input.Drag(200, 300, 600, 1000); Frames(15); }
		Assert.True(player.position.x < (view.x + view.width) && player.position.y < (view.y + view.height), player.position + " " + view);
		Assert.True(player.position.x > (view.x + view.width) - 2 && player.position.y > 15, player.position + " " + view);
		for (int i = 0; i < 15; i++) { Input.Drag(600, 1000, 200, 300); Frames(15); }
		Assert.True(player.position.x > view.x && player.position.y > view.y, player.position + " " + view);
		Assert.Equal("MoveL", Field(Find<PlayerMove>(), "_moveState").ToString());
	}

	// the options saved in the Lobby (UIOption): the move's sensitivity; the super burst by double tap on the HUD (off by
	// default) and the burst button's side
	[Fact]
	public void TheOptionsSensitivityAndDoubleTapApplyInTheStage()
	{
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionPlayerMoveWeightUI, 0f); // the slowest: x0.5
		Play();
		Transform player = Player.transform;
		float x = player.position.x;
		Input.Drag(360, 640, 460, 640);
		Frames(15);
		float slow = player.position.x - x;
		// A weight of 1 is twice the slowest 0.5, so the second drag moves the player twice as far
		// as the first.
		Find<PlayerMove>().moveWeight = 1;
		Input.Drag(360, 640, 460, 640);
		Frames(15);
		Assert.Equal(2 * slow, player.position.x - x - slow, 2);

		DoubleTapOnAReadySuperBurst("1", "UI/Hud/BurstLeftSide"); // the option off, the burst button on the left
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionUseSuperBurstByDoubleTapUI, true);
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.optionButtonSelectionUI, 1);
		Play();
		DoubleTapOnAReadySuperBurst("0", "UI/Hud/BurstRightSide");
	}

	static void DoubleTapOnAReadySuperBurst(string count, string side)
	{
		PlayerBurstModeChecker checker = Find<PlayerBurstModeChecker>();
		// Two full gauges: the first fires a burst and fills half the super burst gauge, and the
		// second gives one super burst.
		for (int i = 0; i < 2; i++) PlayerBurstModeChecker.addSoul((int)CharacterXml.getCharacter(1).burstGageMax);
		Assert.Equal("1", checker.superBurstCountLabel.text);
		GameObject.Find("UI/Hud/DoubleTap").SendMessage("OnDoubleClick");
		// The count stays "1" when the double tap option is off and drops to "0" when it is on.
		Assert.Equal(count, checker.superBurstCountLabel.text);
		// The super burst button sits at the position of the side chosen in the options.
		Assert.Equal(GameObject.Find(side).transform.localPosition, GameObject.Find("UI/Hud/SuperBurstButton").transform.localPosition);
	}

	[Fact]
	public void EachCharactersGunHitsNpcs()
	{
		for (int character = 1; character <= 6; character++)
		{
			Play(character: character);
			CharacterGunBase gun = Find<CharacterGunBase>();
			Assert.True(gun != null, "no gun for " + character);
			// The gun has up to 2 s of frames to put its first bullets out.
			Assert.True(FramesUntil(() => GameObject.FindGameObjectsWithTag("PlayerBullet").Length > 0, 120), "no bullets from " + gun);
			// its bullets hit npcs (Physics2D triggers): each hit takes the gun's damage from the npc's hp
			float damage = (float)typeof(CharacterGunBase).GetMethod("getDamage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(gun, null);
			var hp = new Dictionary<R_NpcStatus, float>();
			var drops = new List<float>();
			Assert.True(FramesUntil(() =>
			{
				foreach (R_NpcStatus npc in UnityEngine.Object.FindObjectsOfType<R_NpcStatus>())
				{
					float now = (float)Field(npc, "hpCur");
					// The hp drops are read once per frame. Hits that land in the same frame add
					// up to one drop.
					if (hp.TryGetValue(npc, out float was) && now < was) drops.Add(was - now);
					hp[npc] = now;
				}
				return drops.Count >= 3;
			}, 900), "no hit by " + gun);
			// Every drop has to be within 0.01 of a whole multiple of the gun's damage. Two hits
			// in one frame, for example, drop twice the damage.
			Assert.True(damage > 0 && drops.All(d => Math.Abs(d / damage - Mathf.Round(d / damage)) < 0.01f), gun + " " + damage + ": " + string.Join(",", drops));
		}
	}

	[Fact]
	public void AWeaponsDamageGrowsByItsLevelAndHurtTakesItFromTheNpc()
	{
		Play();
		int weapon = ItemContainer.Instance.GetItemIndexList(ItemType.weapon)[0], grade = 1;
		weaponBaseInfo info = WeaponBaseInfoContainer.Instance.getWeaponBaseInfo(weapon, grade);
		float perLevel = WeaponLevelDamageContainer.Instance.getDamagePerLevel(weapon, grade);
		int max = EquipStoreContainer.Instance.getLevelupMax(ItemType.weapon, grade);
		MethodInfo damage = typeof(CharacterWeaponBase).GetMethod("getDamage", BindingFlags.NonPublic | BindingFlags.Instance);
		var w = new GameObject("weapon").AddComponent<CharacterWeaponBase>();
		// Exp of 0, 1000, and enough to pass the level cap, which clamps the level to max.
		foreach (int exp in new[] { 0, 1000, 100000000 })
		{
			w.settingWeapon(gameTag.Player, 0, new PlayerInventory { index = weapon, exp = exp, equipmentGrade = grade }, info);
			int level = Math.Min(WeaponLevelupContainer.Instance.GetLevel(exp), max);
			// Damage is the base damage plus the per-level damage for each level above 1, rounded
			// by CartonUnityHelper.Round. For example, base 10, 0.5 per level and level 5 give 12.
			Assert.Equal(CartonUnityHelper.Round(info.bulletDamage + perLevel * (level - 1)), (float)damage.Invoke(w, null));
		}
		// This holds only if the levels above really added damage, so the loop compared more than
		// the base value.
		Assert.True(perLevel > 0 && WeaponLevelupContainer.Instance.GetLevel(100000000) > 1);

		Assert.True(FramesUntil(() => UnityEngine.Object.FindObjectsOfType<R_NpcStatus>().Length > 0, 900));
		R_NpcStatus npc = UnityEngine.Object.FindObjectsOfType<R_NpcStatus>()[0];
		float hp = (float)Field(npc, "hpCur");
		npc.Hurt(7, weapon, grade);
		Assert.Equal(hp - 7, (float)Field(npc, "hpCur"));
		// Damage equal to all the hp left kills the npc, which is deactivated rather than
		// destroyed.
		npc.Hurt(hp);
		Assert.False(npc.gameObject.activeSelf); // dead: back to the pool

		// the weapons' own volleys: a weapon made as the attack manager makes it, its first volley fired at once
		Func<Type, int, weaponBaseInfo, WeaponBullet, CharacterWeaponBase> arm = (type, id, baseInfo, bullet) =>
		{
			var armed = (CharacterWeaponBase)new GameObject(type.Name).AddComponent(type);
			// With no bullet given, the bullet is loaded from the asset named for the weapon's
			// kind.
			armed.weaponBullet = bullet ?? ManagedAssetManager.getAsset(WeaponDefinition.getWeaponAssetName((KindOfWeapon)id), typeof(WeaponBullet)) as WeaponBullet;
			armed.settingWeapon(gameTag.Player, 0, new PlayerInventory { index = id, equipmentGrade = baseInfo._grade }, baseInfo);
			return armed;
		};
		Func<int, WeaponBullet[]> bulletsOf = id => UnityEngine.Object.FindObjectsOfType<WeaponBullet>().Where(b => b.weaponIndex == id && b.gameObject.activeSelf).ToArray();
		// the gatling's bullets fan out along its spread directions (2 + grade of them, 2 degrees apart)
		weaponBaseInfo gatling = WeaponBaseInfoContainer.Instance.getWeaponBaseInfo(1004, 1);
		// Arming fires the first volley at once. The weapon is destroyed straight after, and the
		// bullets it fired stay in play.
		UnityEngine.Object.Destroy(arm(typeof(Weapon_gatling), 1004, gatling, null).gameObject);
		Vector3[] dirs = bulletsOf(1004).Select(b => (Vector3)Field(b, "bulletDir")).ToArray();
		Assert.Equal(gatling.simultaneouslyCount, dirs.Length);
		// Each bullet gets a direction of its own, and all stay within 2.5 degrees of straight up.
		Assert.Equal(dirs.Length, dirs.Distinct().Count());
		Assert.All(dirs, d => Assert.True(Math.Abs(Vector3.Angle(Vector3.up, d)) < 2.5f, d.ToString()));
		// the ogre's bullets with no interval: the whole cycle flies at once, its directions taken in turn
		WeaponBullet ogreBullet = Prefab.Build("ogreBullet", "object ogreBullet tag=PlayerBullet\n  component BoxCollider2D isTrigger=true size=0.6,1.2\n  component Rigidbody2D\n  component WeaponBullet\n  component OgreAction").GetComponent<WeaponBullet>();
		// With no bullet interval, all four bullets of the cycle fly at once, even though two are
		// fired together.
		var ogre = new weaponBaseInfo { _id = 1021, _grade = 1, bulletSpeed = 60, bulletDamage = 10, bulletInterval = 0, simultaneouslyCount = 2, cycleBulletCount = 4, cycleInterval = 100 };
		UnityEngine.Object.Destroy(arm(typeof(Weapon_ogre), 1021, ogre, ogreBullet).gameObject);
		Assert.Equal(4, bulletsOf(1021).Length);
		Assert.False(log.ToString().Contains("Exception"), log.ToString());
		// the fannel's fannels beyond the npcs found go beside the last npc, inside the game view
		var fannel = new GameObject("fannel").AddComponent<Weapon_fannel>();
		// Three fannels for one npc in the hit list, so two go beyond the npcs found.
		fannel._baseInfo = new weaponBaseInfo { _id = 1517, _grade = 1, bulletSpeed = 75, bulletDamage = 10, bulletInterval = 0.15f, simultaneouslyCount = 1, cycleBulletCount = 3, cycleInterval = 100 };
		typeof(Weapon_fannel).GetField("fannelPrefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fannel, ManagedAssetManager.getAsset("fannel", typeof(fannelAction)));
		var target = new GameObject("target").transform;
		target.position = new Vector3(0, 20, 0);
		typeof(Weapon_fannel).GetField("hitedList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fannel, new List<hitNpc> { new hitNpc(target, 20) });
		var before = new HashSet<fannelAction>(UnityEngine.Object.FindObjectsOfType<fannelAction>());
		typeof(Weapon_fannel).GetMethod("sortieFannel", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fannel, null);
		// Each fannel's target is raised by 20 on y before the game view check.
		Vector3[] targets = UnityEngine.Object.FindObjectsOfType<fannelAction>().Where(f => !before.Contains(f)).Select(f => (Vector3)Field(f, "_targetPos") - Vector3.down * 20f).ToArray();
		Assert.Equal(3, targets.Length);
		Assert.All(targets, t => Assert.False(CartonUnityHelper.OutOfGameView(t), t.ToString()));
		// the ice pol's explosion hurts the npc that it touches by its damage (the guns' damages are whole numbers)
		Assert.True(FramesUntil(() => UnityEngine.Object.FindObjectsOfType<R_NpcStatus>().Length > 0, 900));
		// The npc with the most hp is chosen, so the explosion does not kill it.
		npc = UnityEngine.Object.FindObjectsOfType<R_NpcStatus>().OrderByDescending(n => (float)Field(n, "hpCur")).First();
		hp = (float)Field(npc, "hpCur");
		var ice = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/weaponBullet/specialAction/iceExplosion"), npc.transform.position, Quaternion.identity)).GetComponent<WeaponSpecialAction>();
		ice.Order(WeaponSpecialActionType.Explosion);
		// The gun's damages are whole numbers, so a lost hp ending in .5 can only come from the
		// explosion's 0.5.
		ice.setDamage(0.5f);
		ice.setActiveTime(0, 0.5f);
		Func<float> lost = () => hp - (float)Field(npc, "hpCur");
		Assert.True(FramesUntil(() => Math.Abs(lost() - Math.Floor(lost()) - 0.5f) < 0.01f, 30), "the explosion took " + lost());
	}

	[Fact]
	public void KillsScoreByGradeWithTheComboBonusEveryTenKillsAndAddGold()
	{
		Play();
		Transform t = Player.transform;
		float score = Score;
		int gold = int.Parse(Text("UI/Hud/Gold"));
		// Ten small kills at 1000 each are +10,000. The bonus is x1.0 up to and including the
		// tenth kill.
		for (int i = 0; i < 10; i++) ScoreManager.AddMonsterKill(NpcGrade.Small, t, 1);
		Assert.Equal(score + 10 * 1000, Score); // easy: x1, the tenth kill still at x1.0
		Assert.Equal("x1.1", Text("UI/Hud/ComboBonus"));
		ScoreManager.AddMonsterKill(NpcGrade.Small, t, 2); // a weapon's kill weight counts too
		// The eleventh kill is at x1.1 with a weight of 2: 2 × 1000 × 1.1 = 2,200, which the popup
		// shows as "+2,200".
		Assert.Equal(score + 10 * 1000 + 2 * 1000 * 1.1f, Score, 1);
		Assert.Equal(CartonUnityHelper.SeperatedPointString((int)Score), Text("UI/Hud/Score"));
		GoldManager.AddMonsterKill(NpcGrade.Small);
		Assert.True(int.Parse(Text("UI/Hud/Gold")) > gold);

		// the HUD: each kill's score pops up, the hit combo shows a digit an item, the character's icon its level
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<UIGameScoreItem>(), i => i.gameScoreLabel.text == "+2,200");
		for (int i = 0; i < 12; i++) ScoreManager.AddCombo();
		Frames(2);
		int combo = (int)Field(Find<ScoreManager>(), "playData_combo");
		// Item 0 shows the ones digit and item 1 the tens. A combo of 12 reads "2,1".
		Assert.Equal((combo % 10) + "," + (combo / 10 % 10), Text("UI/Hud/UINpcHitComboManager/0/New") + "," + Text("UI/Hud/UINpcHitComboManager/1/New"));
		Assert.Equal("Lv.1", Text("UI/Hud/CharIcon/Level"));

		// the bullets removed score 3 s (real time) after the last one, a pause before them too
		Player.noDie = true;
		Reply(); // (the loading cover, while a packet is on its way, takes the Escape)
		Input.PressKey(KeyCode.Escape);
		Frames(120);
		Assert.Equal(0f, Time.timeScale);
		Find<UIIngamePauseMenu>().OnResumeGameButtonClick();
		// Resuming counts down from 3 before the time scale returns to 1.
		Assert.True(FramesUntil(() => Time.timeScale == 1, 400));
		score = Score;
		ScoreManager.AddRemoveBullet();
		Assert.True(FramesUntil(() => (int)Field(Find<ScoreManager>(), "playData_removeBullet") == 0, 900), "no remove bonus");
		// Paying out the bonus sets the check time to the present.
		Assert.InRange(Time.realtimeSinceStartup - (float)Field(Find<ScoreManager>(), "checkTime_removeBullet"), 0f, 0.1f);
		Assert.True(Score >= score + 1.5f * 1000, Score + " " + score);
	}

	[Fact]
	public void EscapePausesResumeCountsDownAndQuitGoesToTheLobby()
	{
		Play();
		Reply(); // (the loading cover, while a packet is on its way, takes the Escape)
		Input.PressKey(KeyCode.Escape);
		Frames(2);
		Assert.Equal(UIPanelOpenManager.panelOpenState.inGamePause, UIPanelOpenManager.getPanelOpenState());
		Assert.Equal(0f, Time.timeScale);
		UIIngamePauseMenu menu = Find<UIIngamePauseMenu>();
		menu.OnResumeGameButtonClick();
		Frames(2);
		// The countdown starts at 3 while time is still stopped.
		Assert.Equal("3", Text("UI/UIIngamePauseMenu/Pause/ResumeCountGroup/Count"));
		Assert.True(FramesUntil(() => Time.timeScale == 1, 400));
		Assert.Equal(UIPanelOpenManager.panelOpenState.inGame, UIPanelOpenManager.getPanelOpenState());

		Input.PressKey(KeyCode.Escape);
		Frames(2);
		menu.OnQuitGameButtonClick();
		menu.OnQuitYesButtonClick();
		Assert.True(Reaches("Lobby", 600), log.ToString());
		Assert.Equal(LobbyScene.LoadState.exitGame, PlayerStatusManager.Instance.getValue<LobbyScene.LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState));
	}

	[Fact]
	public void NpcBulletsFlyTheirPatternsAndAreRemovedOffScreenOrOnHit()
	{
		Play();
		Player.noDie = true;
		Rect view = Find<PlayerMove>().getCameraView();
		view = new Rect(view.x - 3, view.y - 7, view.width + 6, view.height + 14); // the screen, where npcs fire from, a bullet's size
		var seen = new Dictionary<R_Bullet, Vector3>();
		var fresh = new List<R_Bullet>();
		var volleys = new List<string>();
		int removed = 0, most = 0;
		for (int f = 0; f < 1500; f++)
		{
			PlayerLoop.Frame();
			R_Bullet[] live = UnityEngine.Object.FindObjectsOfType<R_Bullet>();
			most = Math.Max(most, live.Length);
			// Bullets that were live last frame but are gone now count as removed.
			removed += seen.Keys.Except(live).Count();
			// last frame's new bullets, by origin: how many, how fast, the angles between them
			foreach (var volley in fresh.Where(live.Contains).GroupBy(b => Mathf.RoundToInt(seen[b].x) + "," + Mathf.RoundToInt(seen[b].y)))
			{
				var v = volley.Select(b => (b.transform.position - seen[b]) / Time.deltaTime).ToList();
				var angles = v.Select(d => Math.Atan2(d.y, d.x) * 180 / Math.PI).OrderBy(x => x).ToList();
				// Recorded as count x speed / angle between the two lowest angles, for example
				// "8x8/45".
				volleys.Add(v.Count + "x" + Mathf.RoundToInt(v.Average(d => d.magnitude)) + "/" + (v.Count > 1 ? (int)Math.Round(angles[1] - angles[0]) : 0));
			}
			fresh = live.Where(b => !seen.ContainsKey(b)).ToList();
			seen.Clear();
			foreach (R_Bullet b in live)
			{
				// A bullet past the widened screen has to be gone within the same frame.
				Assert.True(view.Contains(b.transform.position), "a bullet kept off the screen at " + b.transform.position);
				seen[b] = b.transform.position;
			}
		}
		string all = string.Join(" ", volleys);
		Assert.True(volleys.Contains("8x8/45"), all); // attack_circle_8: 8 bullets at speed 8, 45 degrees apart
		Assert.True(volleys.Contains("3x10/15"), all); // attack_nway_3: 3 at speed 10, 15 degrees apart
		Assert.True(removed > 20 && most >= 8, removed + " removed, at most " + most + " at once"); // an 8-way circle

		Play(); // a new stage: the player on the screen
		Player.noDie = true;
		// attack_boss_01's homing volley: a bullet gives up homing at its giveUpTime and flies on straight (the one fired
		// away from the player leaves the screen); the bullets recycled leave their manager, the first (id 0) too
		Vector3 at = Player.transform.position;
		R_BulletManager manager = new GameObject("HomingGun").AddComponent<R_BulletManager>();
		manager.transform.position = new Vector3(at.x, 34, 0);
		// A repeat of one more, turned 180 degrees, gives two bullets with ids 0 and 1, the second
		// fired away from the player.
		manager.fire(new R_BulletHomingData { bulletCount = 1, bulletSpeed = 7, giveUpTime = 0.3f, _refeatSupport = new R_RefeatSupport { Count = 1, rotateAngle = 180 } });
		Frames(2);
		// A copy is taken, because the manager's own list loses bullets as they are recycled.
		var homing = new Dictionary<int, R_Bullet>((Dictionary<int, R_Bullet>)Field(manager, "bulletInstanceList"));
		Assert.Equal(new[] { 0, 1 }, homing.Keys.OrderBy(k => k));
		// After giving up at 0.3 s, the bullet fired away flies on straight and leaves the screen.
		Assert.True(FramesUntil(() => !homing[1].gameObject.activeSelf, 150), "the bullet fired away still homes at " + homing[1].transform.position);
		if (homing[0].gameObject.activeSelf) homing[0].Close();
		int exploded;
		manager.allBulletExplosion(false, out exploded);
		// Both bullets are recycled and out of the manager, so the explosion finds none.
		Assert.Equal(0, exploded);

		// an npc's homing (CartonNpcHoming) starts again each time its state comes back after a give-up
		GameObject npc = Npc(new Vector3(at.x + 10, at.y, 0), @"
			state Home
			  action CartonNpcHoming
			    HomingAngle = 0.25
			    HomingSpeed = 4
			    giveUpTime = 0.3
			    giveUpSendEvent = GIVEUP
			  GIVEUP -> Wait
			state Wait
			  action CartonConditionCheck
			    _ConditionType = time
			    _ConditionValue = 0.1
			  FINISHED -> Home");
		// 300 frames is 5 s, several rounds of homing, give-up and waiting.
		Frames(300);
		Assert.True(Vector3.Distance(npc.transform.position, at) < 1.5f, npc.transform.position + " " + at);
		// with no player when it starts, a give-up distance (a distance to the player) fails nothing
		Player.gameObject.tag = "Untagged";
		// Only the log written from here on is checked.
		int mark = log.ToString().Length;
		npc = Npc(new Vector3(at.x, 20, 0), "state Home\n action CartonNpcHoming\n HomingSpeed = 4\n giveUpHomingDistance = 30");
		Frames(2);
		Player.gameObject.tag = c_gameTag.Player;
		Frames(60);
		Assert.DoesNotContain("NullReferenceException", log.ToString().Substring(mark));
		// move_path_down's path (CartonUsePath): its ease (linear by default) at 9 a second
		npc = Npc(new Vector3(at.x, 30, 0), "state Move\n action CartonUsePath\n _pathName = path_down\n _pathControlValue = 9");
		Frames(2);
		float y = npc.transform.position.y;
		Frames(60);
		// 60 frames is 1 s, so at 9 a second the npc has moved 9 units down.
		Assert.InRange(y - npc.transform.position.y, 8.8f, 9.2f);
	}

	static GameObject Npc(Vector3 at, string fsm)
	{
		var go = new GameObject("npc");
		go.transform.position = at;
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<PlayMakerFSM>().SetFsmTemplate(FsmTemplate.FromText(fsm));
		return go;
	}

	[Fact]
	public void HitsTakeHpAShieldStopsOneDeathOffersAContinueAndDecliningEndsTheRun()
	{
		LogInAndStart();
		Assert.True(Reaches("InGame"), log.ToString());
		Frames(5);
		pveCharacterHp hp = Player;
		float full = hp.PlayerHpCur;
		// The player is unhurt for a while at the start, so the hit is repeated until one lands.
		Assert.True(FramesUntil(() => { hp.Hurt(15); return hp.PlayerHpCur < full; }, 600), "no hurt: " + log); // unhurt for a while at the start
		Assert.Equal(full - 15, hp.PlayerHpCur);
		// The bar's value is the hp left over full, so a full of 100 shows 0.85.
		Assert.Equal((full - 15) / full, GameObject.Find("UI/Hud/HpBar").GetComponent<UIProgressBar>().value, 3); // the HUD's HP bar
		hp.Hurt(15); // hit again while still blinking: nothing
		Assert.Equal(full - 15, hp.PlayerHpCur);
		// 90 frames (1.5 s) takes the player past the blinking that followed the hit.
		Frames(90);
		BuffManager.setShieldBuff(1, 10);
		BuffManager.ApplyBuff(BuffType.shieldBuff);
		hp.Hurt(15);
		Assert.Equal(full - 15, hp.PlayerHpCur);
		hp.noDie = true; // (the stage's bullets take none of it)
		hp.ShieldOn(5, 2, null); // a shield with no buff animation ends by its time all the same
		Frames(150);
		hp.noDie = false;
		Assert.Equal(0, (int)Field(hp, "shieldDefenceCount"));

		BuffManager.setReviveBuff(1, 50); // a revive: the lethal hit leaves half the hp
		BuffManager.ApplyBuff(BuffType.reviveBuff);
		hp.PlayerHpCur = 1;
		Assert.True(FramesUntil(() => { hp.Hurt(15); return hp.PlayerHpCur != 1; }, 600));
		// A full hp of 100 comes back as 50.
		Assert.Equal(full / 2, hp.PlayerHpCur);

		// death: the continue panel, time stopped; another character goes on for 500 gold
		Assert.True(FramesUntil(() => Dies(), 600));
		Assert.Equal(0f, Time.timeScale);
		UIContinueCharListManager list = Find<UIContinueCharListManager>();
		if (list.selectedIdx < 0) list.selectedIdx = 0; // a new account owns no other character: one as if bought
		int gold = PlayerBaseInformationManager.Instance.gold, next = list.GetSelectedCharId();
		PlayerBaseInformationManager.Instance.characterLevels[next] = 1;
		list.OnContinueGameButtonClick();
		// The continue waits for the server's answer before time runs again.
		Assert.True(FramesUntil(() => Time.timeScale == 1, 3000), server.Output);
		Assert.True(Sent("continue_game"));
		// Going on with another character costs 500 gold.
		Assert.Equal(gold - 500, PlayerBaseInformationManager.Instance.gold);
		Assert.Equal(next, PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.characterId));
		Assert.True(FramesUntil(() => Player.PlayerHpCur > 0, 120), "hp " + Player.PlayerHpCur + log);
		Assert.Equal(UIPanelOpenManager.panelOpenState.inGame, UIPanelOpenManager.getPanelOpenState());

		// the next death (of a character without a skinned mesh renderer): declining ends the run, the Lobby shows its
		// reward (end_game)
		UnityEngine.Object.DestroyImmediate(Player.GetComponentInChildren<SkinnedMeshRenderer>());
		Player.setCharacData(next, 1);
		Assert.True(FramesUntil(() => Dies(), 600)); // past its entrance's blinking
		Find<UIContinueCharListManager>().OnEndGameButtonClick();
		Assert.True(Reaches("Lobby"), log.ToString());
		Assert.True(FramesUntil(() => Sent("end_game"), 3000), server.Output);
	}

	[Fact]
	public void AnUnownedCharacterPlaysAtLevel60InFreePlayAndTheRunEndsInTheLobbyWithNoReward()
	{
		LogInAndStart(true);
		Assert.True(Reaches("InGame"), log.ToString());
		Frames(120); // it shoots
		Assert.False(log.ToString().Contains("Exception"), log.ToString());
		Assert.Equal(StageType.freePlay, SceneManager.getStageLevelInfo()._type);
		Assert.NotNull(GameObject.Find("Player/Character_Princess(Clone)"));
		// The unowned character plays with level 60's hp.
		Assert.Equal(CharacterLevelUpXml.getCharacterLevelUp(2, 60).healthPoint, Player.HpMax);
		int gold = PlayerBaseInformationManager.Instance.gold;

		// a death ends it: no continue, the Lobby by exitFreePlay, nothing sent for a reward or an exit
		Assert.True(FramesUntil(() => { if (Player != null && !Player.IsDead()) Dies(); return Application.loadedLevelName != "InGame"; }, 3000), log.ToString());
		Assert.True(Reaches("Lobby"), log.ToString());
		Frames(60);
		Assert.Equal(LobbyScene.LoadState.exitFreePlay, PlayerStatusManager.Instance.getValue<LobbyScene.LoadState>(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState));
		Assert.False(Sent("continue_game") || Sent("end_game") || Sent("exit_game"), server.Output);
		Assert.Equal(gold, PlayerBaseInformationManager.Instance.gold);
		Assert.Equal(UIPanelOpenManager.panelOpenState.lobby, UIPanelOpenManager.getPanelOpenState());
	}

	[Fact]
	public void SoulsFillTheBurstGaugeAFullGaugeGivesASuperBurstAndBurstsFire()
	{
		Play();
		PlayerBurstModeChecker checker = Find<PlayerBurstModeChecker>();
		int max = (int)CharacterXml.getCharacter(1).burstGageMax;
		Func<PlayerStatusManager.PlayerStatus, float> saved = v => PlayerStatusManager.Instance.getValue<float>(v);
		float gauge = saved(PlayerStatusManager.PlayerStatus.burstGage);
		PlayerBurstModeChecker.addSoul(1); // a soul: one point of the character's gauge
		Assert.Equal(gauge + 1, saved(PlayerStatusManager.PlayerStatus.burstGage));
		Frames(10);
		// The bar's value is the gauge over its max, so 1 point of 100 shows 0.01.
		Assert.Equal((gauge + 1) / max, checker.burstProgressBar.value, 3);
		Assert.Equal(0f, saved(PlayerStatusManager.PlayerStatus.superBurstGage));
		// This adds exactly what the gauge lacks to reach its max.
		PlayerBurstModeChecker.addSoul(max - (int)gauge - 1); // full: the burst fires, the gauge starts over, the super burst gauge rises
		Assert.Equal(0f, saved(PlayerStatusManager.PlayerStatus.burstGage));
		Assert.Equal(1f, saved(PlayerStatusManager.PlayerStatus.superBurstGage));
		Frames(10);
		Assert.Equal(0f, checker.burstProgressBar.value, 3);
		// By default two bursts fill the super burst gauge, so one burst is 0.5.
		Assert.Equal(0.5f, checker.superBurstProgressBar.value, 3);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<CharacterBurstAction>());

		PlayerBurstModeChecker.addSoul(max); // the second full gauge gives a super burst
		int count = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.superBurstCount);
		Assert.Equal(1, count);
		Assert.Equal(count.ToString(), checker.superBurstCountLabel.text);
		Assert.True(checker.superBurstModeButtonBoxCollider.enabled); // the super burst button works while there is one
		checker.onSuperBurstModeButtonClick();
		Assert.Equal((count - 1).ToString(), checker.superBurstCountLabel.text);
		Assert.False(checker.superBurstModeButtonBoxCollider.enabled);
		Assert.True(FramesUntil(() => UnityEngine.Object.FindObjectsOfType<SuperBurstUnit>().Length > 0, 120));

		// the character's super burst gauge max: four bursts fill it, not two
		var gauges = new PlayerBurstModeCheckBase();
		// A burst gauge of 10, with four bursts to a super burst: one full gauge fills a quarter.
		gauges.SetBurstMaxInformation(10, 4, 1);
		gauges.AddBurstGage(10);
		Assert.Equal(0.25f, gauges.GetSuperBurstGagePercentage(), 3);
		// a burst that came while stunned waits for the stun's end; if the bursts were reset meanwhile, none fires
		int bursts = 0;
		gauges.burstModeAction = () => bursts++;
		var stunned = new GameObject("stunned").AddComponent<CharacterManagerBase>();
		gauges.setDisablement(stunned);
		stunned.procDisablementStart();
		gauges.AddBurstGage(10);
		// The reset comes before the stun's end, so the burst that was waiting is dropped.
		gauges.ResetBurstModeAction();
		stunned.procDisablementEnd();
		Assert.Equal(0, bursts);
		gauges.burstModeAction = () => bursts++;
		// With no stun, a full gauge fires its burst at once.
		gauges.AddBurstGage(10);
		Assert.Equal(1, bursts);

		// Marionette's burst: its puppets and the explosion at the end hurt by the burst's damage
		Play(character: 3);
		PlayerBurstModeChecker.addBurst();
		BurstCollision explosion = null;
		Assert.True(FramesUntil(() => (explosion = UnityEngine.Object.FindObjectsOfType<BurstCollision>().FirstOrDefault(b => b.name.StartsWith("MarionetteBurstUnitExplosion"))) != null, 600));
		float burstDamage = UnityEngine.Object.FindObjectsOfType<BurstCollision>().First(b => b.name.StartsWith("MarionetteBurstUnit(")).burstDamage;
		Assert.True(burstDamage > 0);
		Assert.Equal(burstDamage, explosion.burstDamage);
	}

	[Fact]
	public void ADroppedAttackItemIsDrawnToThePlayerAndItsBuffLastsItsTime()
	{
		Play();
		Frames(30);
		CharacterGunBase gun = Find<CharacterGunBase>();
		var prefab = (DropItemAction)ManagedAssetManager.getAsset(ManagedAssetNames.BuffItem, typeof(DropItemAction));
		prefab.Spawn(Player.transform.position + new Vector3(4, 8, 0)).Action(DropItemKind.atk);
		Assert.True(FramesUntil(() => (float)Field(gun, "buffAttackDamageWeight") > 0, 300), "not picked up");
		// A 20 % attack buff.
		Assert.Equal(0.2f, (float)Field(gun, "buffAttackDamageWeight"), 3); // 20 %
		int frames = 0;
		while ((float)Field(gun, "buffAttackDamageWeight") > 0 && frames < 600) { PlayerLoop.Frame(); frames++; }
		// The buff lasts 5 s, which is 300 frames; frames are counted until it ends.
		Assert.InRange(frames / 60f, 4.8f, 5.2f); // for 5 s

		// the equipped artifacts (pvePlayer's setup): a creative one whose active info is not in the data is left out
		ArtifactBaseInfoContainer.Instance.Add(3999, new ArtifactBaseInfo { _id = 3999, type1 = ArtifactBonusType.CreateHp, value1 = 99 });
		ArtifactManager artifacts = new GameObject("Artifacts").AddComponent<ArtifactManager>();
		artifacts.setArtifactData(new[] { new PlayerInventory { index = 3003 }, new PlayerInventory { index = 3999 } }, new PlayerInventory[0]);
		float value;
		Assert.True(artifacts.getAbility(ArtifactBonusType.CreateHp, out value));
		Assert.Equal(1f, value); // 3003's (its active info 1)
	}

	[Fact]
	public void NpcsDropSoulsByGradeThatFillTheGaugeAndAScoreBonusLastsItsTime()
	{
		Play();
		Player.noDie = true; // a dead player scores nothing
		Frames(30);
		// The number of souls a large npc drops, read from the table indexed by grade.
		int souls = ((int[])Field(Find<DropItemManager>(), "soulDropTable"))[(int)NpcGrade.Large];
		float gauge = PlayerStatusManager.Instance.getValue<float>(PlayerStatusManager.PlayerStatus.burstGage);
		var before = UnityEngine.Object.FindObjectsOfType<DropItemAction>();
		var npc = new GameObject("npc").transform;
		npc.position = new Vector3(5, 20, 0);
		DropItemManager.DropItems(NpcGrade.Large, npc);
		var dropped = UnityEngine.Object.FindObjectsOfType<DropItemAction>().Except(before).ToList();
		Assert.Equal(souls, dropped.Count);
		Assert.True(FramesUntil(() => dropped.All(d => !d.gameObject.activeSelf), 300), "not all picked up"); // drawn to the player
		Assert.True(PlayerStatusManager.Instance.getValue<float>(PlayerStatusManager.PlayerStatus.burstGage) >= gauge + souls); // (the gun's kills drop souls too)

		// the stage data's RandomItem npc: its death drops a random buff, drawn to the player, whose icon shows in the buff
		// HUD (BuffManager.buffUI) while its animation plays
		R_NpcStatus carrier = null;
		Assert.True(FramesUntil(() => (carrier = UnityEngine.Object.FindObjectsOfType<R_NpcStatus>().FirstOrDefault(n => n.loadNpcName == "npc_item_02")) != null, 1200));
		Assert.Equal(NpcGrade.RandomItem, (NpcGrade)Field(carrier, "_grade"));
		before = UnityEngine.Object.FindObjectsOfType<DropItemAction>();
		carrier.transform.position = npc.position; // on the screen (it may have just come in above it)
		carrier.Hurt((float)Field(carrier, "hpCur"));
		DropItemAction buff = UnityEngine.Object.FindObjectsOfType<DropItemAction>().Except(before).Single();
		string icon = "img_ingame_obtained_" + Field(buff, "_kind");
		Assert.True(FramesUntil(() => !buff.gameObject.activeSelf, 300), "not picked up");
		// An item at x 1000 sits in the pool off the screen and does not count as shown.
		Func<UIIngameFxObtainedItemItem> shown = () => UnityEngine.Object.FindObjectsOfType<UIIngameFxObtainedItemItem>().FirstOrDefault(i => i.transform.localPosition.x != 1000 && i.obtainedItemSprite.spriteName == icon);
		Assert.NotNull(shown());
		Assert.True(FramesUntil(() => shown() == null, 300)); // back in the pool, off the screen

		BuffManager buffs = Find<BuffManager>();
		int rate = (int)Field(buffs, "buff_scoreBonusValue");
		float time = (float)Field(buffs, "buff_scoreBonusLiveTime"), score = Score;
		Func<float> combo = () => (float)Field(Find<ScoreManager>(), "killComboBonusRate"); // by the gun's kills so far
		BuffManager.ApplyBuff(BuffType.ScoreBonusBuff);
		float bonus = combo();
		ScoreManager.AddMonsterKill(NpcGrade.Small, npc, 1);
		// The bonus multiplies the kill: for example, a rate of 2 and a combo of 1.1 give 2,200.
		Assert.Equal(score + 1000 * rate * bonus, Score, 1);
		// Two frames past the buff's live time. A 10 s buff, for example, is 602 frames.
		Frames((int)(time * 60) + 2);
		score = Score;
		bonus = combo();
		ScoreManager.AddMonsterKill(NpcGrade.Small, npc, 1);
		Assert.Equal(score + 1000 * bonus, Score, 1);
	}

	[Fact]
	public void TheSpecialStageShowsItsTimerAndEndsWhenItRunsOut()
	{
		Play(StageType.special);
		Assert.Matches("01:[23]", Text("UI/UIIngameSpecialStageTimer/Timer")); // easy: 1'30"
		UIIngameSpecialStageTimer timer = Find<UIIngameSpecialStageTimer>();
		Frames(2);
		// The timer's clock runs 9 hours ahead of UTC, so this end is 1.5 s away and shows as
		// 00:01.
		typeof(UIIngameSpecialStageTimer).GetField("_endTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(timer, DateTime.UtcNow.AddHours(9).AddSeconds(1.5));
		Frames(2);
		Assert.Equal("00:01", Text("UI/UIIngameSpecialStageTimer/Timer"));
		// The timer follows the wall clock, so each frame waits 10 ms of real time. 600 frames
		// give at least 6 s.
		for (int i = 0; i < 600 && Application.loadedLevelName == "InGame"; i++) { System.Threading.Thread.Sleep(10); PlayerLoop.Frame(); }
		Assert.True(Reaches("Lobby", 600), log.ToString());
	}

	// picked from the Lobby's boss raid list; its boss beaten (a special stage scores nothing), the Lobby's reward shows
	// the clear and the stage's reward item (StageReward.xml's box 20), which the server gave
	[Fact]
	public void ASpecialStagePickedInTheLobbyRunsItsTimerAndItsClearWinsItsRewardItem()
	{
		LogInAndStart(special: true);
		Assert.True(Reaches("InGame"), log.ToString());
		Assert.Equal(StageType.special, SceneManager.getStageLevelInfo()._type);
		Frames(2);
		Assert.True((bool)Field(Find<UIIngameSpecialStageTimer>(), "_isTimerStarted"));
		Player.noDie = true;
		// Up to 6000 frames (100 s) for the guns to beat the boss.
		Assert.True(Reaches("Lobby", 6000), log.ToString()); // the guns beat the boss
		Assert.True(Sent("stage_clear"), server.Output);
		UISprite result = GameObject.Find("UIPanelOpenManager/RewardPanel/SpecialStageResult").GetComponent<UISprite>();
		// The sprite has no name until end_game's reply shows the reward.
		Assert.True(FramesUntil(() => result.spriteName != null, 3000), server.Output); // end_game's reply: the reward shown
		Assert.Equal("img_reward_success", result.spriteName);
		InventoryGameItem item = Find<UIPlayerRewardPoint>().oneRewardIteminfo.item;
		// One of the items in box 20.
		Assert.Contains(item.index, new[] { 1511, 3003, 2 });
		Assert.Equal(item.name, Text("UIPanelOpenManager/RewardPanel/OneRewardItem"));
	}
}
