// Issues 8 and 9: the in-game jobs (G1-G12) through the Player's scene files (LoadPage, InGame) and the game's own code.
// Most tests load the data once (CARTONScene from the server stand-in's CDN) and enter a stage as a start from the Lobby
// leaves it (stage info, character); those that need the server's answers (stage_clear, continue_game) log in and start
// from the Lobby's ready panel. Plus the rules: damage by weapon level, score with combo, buff timing, burst gauge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class InGameTests : GameTest, IClassFixture<StartSceneTests.Server>
{
	readonly StartSceneTests.Server server;
	static readonly Dictionary<string, GameObject> scenes = new Dictionary<string, GameObject>();
	static int names;

	public InGameTests(StartSceneTests.Server server)
	{
		this.server = server;
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Environment.SetEnvironmentVariable("UNITY_URL_MAP", "https://bundles.example/=" + server.Url + "cdn/");
		PlayerStatusManager.Instance.deleteAllData();
		Time.timeScale = 1;
		foreach (string name in new[] { "CARTONScene", "Start", "Lobby", "LoadPage", "InGame" }) PlayerLoop.Scenes[name] = () => Load(name);
		PlayerLoop.Scenes["Tutorial"] = () => { };
	}

	static void Load(string name, [System.Runtime.CompilerServices.CallerFilePath] string here = "")
	{
		if (!scenes.TryGetValue(name, out GameObject asset))
			scenes[name] = asset = Prefab.Build(name, File.ReadAllText(Path.Combine(Path.GetDirectoryName(here), "..", "stubs", "Player", "Scenes", name + ".prefab")));
		Transform copy = ((GameObject)UnityEngine.Object.Instantiate(asset)).transform;
		while (copy.childCount > 0) copy.GetChild(0).parent = null;
		UnityEngine.Object.DestroyImmediate(copy.gameObject);
	}

	static bool Reaches(string scene, int max = 3000) { return FramesUntil(() => Application.loadedLevelName == scene, max); }
	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy).GetValue(o); }
	static float Score { get { return (float)typeof(ScoreManager).GetField("_playData_score", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Find<ScoreManager>()); } }
	static pveCharacterHp Player { get { return Find<pveCharacterHp>(); } }

	// a stage as the Lobby's start leaves it: the data loaded, the stage and the character chosen; LoadPage, then InGame
	static bool loaded;
	Stage Play(StageType type = StageType.normal, int level = 0, int character = 1)
	{
		if (!loaded) { PlayerLoop.LoadScene("CARTONScene"); Assert.True(Reaches("Start"), log.ToString()); loaded = true; }
		PlayerLoop.Scenes["Lobby"] = () => { };
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.characterId, character);
		SceneManager.LoadStageInfo(new StageLevelInfo { _type = type, _difficulty = StageDifficulty.easy, _level = level });
		PlayerLoop.LoadScene("LoadPage");
		Assert.True(Reaches("InGame"), log.ToString());
		Frames(3);
		return Find<Stage>();
	}

	// a new account logs in and starts the first easy stage from the Lobby's ready panel (L19)
	void LogInAndStart()
	{
		PlayerLoop.LoadScene("CARTONScene");
		Assert.True(Reaches("Start"), log.ToString());
		loaded = true;
		Frames(70);
		GameObject start = GameObject.Find("StartScene");
		start.SendMessage("OnStartGameButtonClick");
		GameObject.Find("UserName").GetComponent<UIInput>().value = "G" + ++names;
		PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.firstTutorialScene, false);
		start.SendMessage("OnUserNameSendButtonClick");
		Assert.True(Reaches("Lobby"), log.ToString());
		Frames(60);
		GameObject.Find("UIPanelOpenManager/LobbyPanel/PlayButton").GetComponent<UIPanelOpen>().OnClick();
		Find<UILobbyGameReady>().StageTypeScenarioModeButtonClick();
		GameObject.Find("UIPanelOpenManager/ReadyPanel/StartEasy").SendMessage("OnClick");
		Assert.True(Reaches("LoadPage"), log.ToString());
	}

	bool Sent(string packet) { return server.Output.Contains(packet + " user " + PlayerBaseInformationManager.Instance.USER_ID); }

	[Fact]
	public void G1_G2_G8_G11_TheStageLoadsComesPieceByPieceInDataOrderIsClearedAndGoesOnThenBackToTheLobby()
	{
		LogInAndStart();
		Assert.True(Reaches("InGame"), log.ToString());
		// G1: the stage's, the character's and the shared bundles are loaded
		foreach (string asset in new[] { "npc_air_01", "AlonsoBullet", "r_SharedBullet" }) Assert.NotNull(ManagedAssetManager.getAsset(asset));
		Stage stage = Find<Stage>();
		StageElement[] pieces = StageContainer.Instance.getStage(SceneManager.getStageLevelInfo()).elementList;

		// G2: the pieces come in the data's order, spawners spawn npcs which move (by their FSM templates)
		var seen = new List<string>();
		var moved = new HashSet<string>();
		var first = new Dictionary<R_NpcStatus, Vector3>();
		int frames = 0;
		string score = null, gold = null;
		while (Application.loadedLevelName == "InGame" && frames++ < 4000)
		{
			score = Text("UI/Hud/Score");
			gold = Text("UI/Hud/Gold");
			PlayerLoop.Frame();
			if (stage.curStagePieceName != null && (seen.Count == 0 || seen[seen.Count - 1] != stage.curStagePieceName)) seen.Add(stage.curStagePieceName);
			foreach (R_NpcStatus npc in UnityEngine.Object.FindObjectsOfType<R_NpcStatus>())
				if (!first.ContainsKey(npc)) first[npc] = npc.transform.position;
				else if (Vector3.Distance(first[npc], npc.transform.position) > 3) moved.Add(npc.loadNpcName);
		}
		Assert.Equal(pieces.Select(p => p.stagePieceName), seen);
		Assert.True(moved.Count >= 2, string.Join(",", moved));

		// G8: kills were scored and shown; G11: the boss's death cleared the stage: stage_clear, then the next stage
		Assert.True(Sent("stage_clear"), server.Output);
		Assert.True(int.Parse(score.Replace(",", "")) > 500000 && int.Parse(gold) > 0, score + " " + gold); // the boss alone is 500,000
		Assert.True(Reaches("InGame"), log.ToString());
		Assert.Equal(1, SceneManager.getStageLevelInfo()._level);

		// the last stage cleared goes back to the Lobby, which shows the run's reward
		SceneManager.getStageLevelInfo()._level = Constants.STAGE_MAX_COUNT - 1;
		Find<Stage>().stageEnd(false);
		Assert.True(Reaches("Lobby"), log.ToString());
		Assert.True(FramesUntil(() => Sent("end_game"), 3000), server.Output);
	}
}
