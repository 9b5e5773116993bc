// Every data file the game reads, loaded the way the game does: the "Xmls" bundle downloaded by the game's own
// Downloader (served from a file:// folder, zipped as the CDN stand-in zips it) and read by SceneManager.LoadAntecedence,
// then the Lobby's tables read from Resources by SceneManager on entering the Lobby.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using Xunit;

public class DataFilesTests : GameTest
{
	// a bundle as the CDN stand-in serves it: a zip of the files, each under its own name
	static void Zip(string zip, string[] files)
	{
		using (ZipArchive z = ZipFile.Open(zip, ZipArchiveMode.Create))
			foreach (string f in files) z.CreateEntryFromFile(f, Path.GetFileName(f));
	}

	[Fact]
	public void EveryTableLoadsAsSceneManagerLoadsItWithTheValuesTheGameReads()
	{
		// Persistent is emptied only when the run starts, so this folder holds no zips from before
		// only while this test runs once per run.
		string cdn = Directory.CreateDirectory(Path.Combine(Persistent, "cdn")).FullName;
		string assets = Path.Combine(Application.dataPath, "AssetDatas");
		File.WriteAllText(Path.Combine(cdn, "appVersion.txt"), "1\n", new UTF8Encoding(true));
		Zip(Path.Combine(cdn, "webAndroidBundle.unity3d"), new[] { Path.Combine(assets, "webAndroidBundle.xml") });
		foreach (string bundle in Directory.GetDirectories(assets))
			Zip(Path.Combine(cdn, Path.GetFileName(bundle) + ".unity3d"), Directory.GetFiles(bundle, "*", SearchOption.AllDirectories));
		Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://bundles.example/gamedata-1-6-22/=file://" + cdn + "/");
		try
		{
			Scene("CARTONScene", () =>
			{
				var downloader = Add<Downloader>("Downloader");
				downloader.retryButton = Add<UIButton>("RetryButton", downloader.gameObject, false);
			});
			Assert.True(FramesUntil(() => Application.loadedLevelName == "Start"), log.ToString());
		}
		finally { Environment.SetEnvironmentVariable("UNITY_URL_MAP", null); }
		// The Lobby scene builds no objects, so only what SceneManager itself does on entering it
		// is under test.
		PlayerLoop.Scenes["Lobby"] = () => { };
		SceneManager.LoadScene(SceneNames.Lobby);
		Frames(1);
		// Console output was routed to log in GameTest's constructor, so an "Error" from either
		// load fails here.
		Assert.False(log.ToString().Contains("Error"), log.ToString());

		// LoadAntecedence's seven: a stage as the game in play walks it, piece by piece down to its NPCs
		var stage = new StageLevelInfo { _type = StageType.normal, _difficulty = StageDifficulty.hard, _level = 2 };
		StageElement[] pieces = StageContainer.Instance.getStage(stage).elementList;
		Assert.Equal((int)Carton.Database.StagePiece.LengthMeter.boss50, pieces[pieces.Length - 1].lengthMeter);
		StagePieceData piece = StagePieceContainer.Instance.Elements[pieces[0].stagePieceName];
		Assert.Equal(pieces[0].lengthMeter, piece.stagePieceLengthMeter);
		SpawnNpcData npc = R_GeneralSpawnContainer.Instance.Elements[piece.elementList[0].GeneralSpawnerName].spawnNpcList[0];
		R_NpcStatusContainer.Instance.setNextStage(stage);
		Assert.True(R_NpcStatusContainer.Instance.getData(npc.prefabName)._hp > 0);
		Assert.StartsWith("Fsm/", FsmTemplateContainer.Instance.Find(npc.loadFsm).moveFsmName);
		Assert.True(HotweenPathContainer.Instance.ContainsPath("Character_Robot_Use"));
		Assert.Equal(2, SpecialStageAssetBundleContainer.Instance.getData(StageType.special, 0).Count);

		// the Lobby's sixteen files
		Assert.Equal(1000, QuestContainer.Instance.GetQuestMaxValueInSteps(100001));
		int weapon = ItemContainer.Instance.GetItemIndexList(ItemType.weapon)[0];
		Assert.Equal(15, EquipStoreContainer.Instance.getLevelupMax(ItemType.weapon, 2));
		Assert.Equal(3, EquipStoreContainer.Instance.getGradeMax(ItemType.weapon));
		Assert.Equal(1, EquipStoreContainer.Instance.getGradeMax(ItemType.etc)); // a type the table does not hold: the default
		Assert.Equal(3, ExpContainer.Instance.GetUserLevel(350));
		Assert.Equal(PriceType.gold, ShopContainer.Instance.GetElement(601).price_type);
		Assert.Equal(100, WeaponLevelupContainer.Instance.GetLevelupPrice(0));
		Assert.True(WeaponBaseInfoContainer.Instance.getWeaponBaseInfo(weapon, 1).bulletDamage > 0);
		Assert.True(WeaponLevelDamageContainer.Instance.getDamagePerLevel(weapon, 1) > 0);
		CharacterInformation character = CharacterXml.getCharacter((int)kindOfCharacter.Alonso);
		Assert.Equal(500, CharacterLevelUpPriceXml.getCharacterLevelUpPrice(character.grade, 1).price);
		Assert.True(CharacterLevelUpXml.getCharacterLevelUp(character.id, 10).attackPower > 0);
		Assert.Equal(3, ItemBoxXml.GetItemBoxItems(1).Count);
		Assert.Equal(2250, StageRewardXml.GetStageReward(StageType.normal, StageDifficulty.hard, 4).max_gold);
		Assert.Equal(20, RandomBoxItemXml.GetRandomBoxItem(1).items.Count);
		Assert.NotNull(ArtifactContainer.Instance.get(3000));
		Assert.Equal(5f, ArtifactContainer.Instance.getActiveInfo(2).maintainTime);
	}
}
