// The game's shared helpers as the game uses them: the object pool, the nickname check, quests counted by
// Recorder, CartonTime over frames.
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the shared helpers the way the game calls them, with frames stepped by hand at 60 a second.
/// </summary>
public class HelperTests : GameTest
{
	[Fact]
	public void PoolHandsBackRecycledInstancesAndMakesNewOnesOnlyWhenNoneIsFree()
	{
		// an effect prefab as the stage's bundles hold them: ParticleSupport recycles itself when its time is up
		string zip = Path.Combine(Persistent, "effects.unity3d");
		// The bundle is a zip with one text entry per prefab. The entry lists the object and its
		// components, and ParticleSupport's duration of 0.5 s is what later recycles each spawn.
		using (ZipArchive z = ZipFile.Open(zip, ZipArchiveMode.Create))
		using (StreamWriter w = new StreamWriter(z.CreateEntry("Explosion.prefab").Open()))
			w.Write("object Explosion\n  component ParticleSystem\n  component ParticleSupport duration=0.5\n");
		var www = new WWW("file://" + zip);
		// The load is asynchronous, so frames are run until the request is done before the bundle
		// is read.
		FramesUntil(() => www.isDone);
		var prefab = ((GameObject)www.assetBundle.Load("Explosion", typeof(GameObject))).GetComponent<ParticleSupport>();

		// Pooling(2) makes two instances ahead. The third Spawn finds none free and makes a new
		// one, so a, b and c are three different objects.
		prefab.Pooling(2);
		ParticleSupport a = prefab.Spawn(new Vector3(1f, 2f, 0f)), b = prefab.Spawn(), c = prefab.Spawn();
		Assert.True(a != b && b != c && a != c);
		Assert.Equal(new Vector3(1f, 2f, 0f), a.transform.position);
		Assert.True(a.gameObject.activeSelf && b.gameObject.activeSelf && c.gameObject.activeSelf);

		// 40 frames at 60 a second is about 0.67 s. That is past the 0.5 s duration, so all three
		// have recycled themselves by now.
		Frames(40);
		Assert.False(a.gameObject.activeSelf || b.gameObject.activeSelf || c.gameObject.activeSelf);
		// With recycled instances free, a spawn reuses one of the three rather than making a
		// fourth.
		ParticleSupport again = prefab.Spawn();
		Assert.True(again == a || again == b || again == c);
		Assert.True(again.gameObject.activeSelf);

		// Recycle on an object the pool never made destroys it instead of deactivating it.
		var stray = new GameObject("Stray").AddComponent<RecycleObject>(); // not the pool's: recycling destroys it
		stray.Recycle();
		// A destroyed object only compares equal to null once the frame has run, which is why a
		// frame comes before the check.
		Frames(1);
		Assert.False(stray);
	}

	[Fact]
	public void NicknameOfTwoToEightCharactersPassesElseTheMessageBoxSaysSo()
	{
		// The box is built by hand with its panel, label and both buttons. The nickname check
		// shows its refusal through the static UIMessageBox, which needs these parts.
		UIMessageBox box = null;
		Scene("Start", () =>
		{
			box = Add<UIMessageBox>("UIMessageBox");
			box.messageBoxPanel = Add<UIPanel>("Panel", box.gameObject, false);
			box.messageLabel = Add<UILabel>("Message", box.messageBoxPanel.gameObject);
			box.okButtonSprite = Add<UISprite>("OkButton", box.messageBoxPanel.gameObject);
			box.cancelButtonSprite = Add<UISprite>("CancelButton", box.messageBoxPanel.gameObject);
		});

		Assert.True(CartonUnityHelper.IsCorrectUserNickNameLength("Ace"));
		// Surrounding spaces do not count. " Pilot12 " is 9 characters with them and 7 without,
		// and 9 is refused below.
		Assert.True(CartonUnityHelper.IsCorrectUserNickNameLength(" Pilot12 "));
		Assert.False(UIMessageBox.IsShow());
		// "NineChars" is 9 characters, one over the limit of 8, and the refusal's text names the
		// 8.
		Assert.False(CartonUnityHelper.IsCorrectUserNickNameLength("NineChars"));
		Assert.True(UIMessageBox.IsShow());
		Assert.Contains("8", box.messageLabel.text);
		// "A" is 1 character, under the minimum of 2. The box is still open, so this second
		// refusal waits behind the first.
		Assert.False(CartonUnityHelper.IsCorrectUserNickNameLength("A"));
		// The first OK closes the first refusal and brings up the waiting one.
		box.onOkButtonClick(); // the second refusal, then none
		Assert.True(UIMessageBox.IsShow());
		box.onOkButtonClick();
		Assert.False(UIMessageBox.IsShow());

		// a box whose OK checks a name that is refused: the refusal shows next, and its OK closes it
		UIMessageBox.showOk("Your name?", "OK", () => CartonUnityHelper.IsCorrectUserNickNameLength("A"));
		// The OK runs the callback, whose refusal opens a new box. That box stays shown rather
		// than being closed along with the one whose OK was pressed.
		box.onOkButtonClick();
		Assert.True(UIMessageBox.IsShow());
		Assert.Contains("8", box.messageLabel.text);
		box.onOkButtonClick();
		Assert.False(UIMessageBox.IsShow());
	}

	[Fact]
	public void KillsCountForTheQuestsOfTheirTypeAndDifficultyUpToTheLastStep()
	{
		Recorder recorder = Recorder.In;
		// The table is read before the lists are cleared, so its kill quests stay registered while
		// the progress and send queues start empty.
		QuestContainer.Instance.Check(); // reading the table registers its kill quests
		recorder.ProgressQuestList.Clear();
		recorder.SendDataUpdateQuestQueue.Clear();
		SceneManager.LoadStageInfo(new StageLevelInfo { _type = StageType.normal, _difficulty = StageDifficulty.hard });
		// setStageLevelInfo reads the stage info loaded on the line above, so it has to come after
		// it.
		recorder.setStageLevelInfo();
		recorder.RecvDataUpdateQuest(100003, 3, 20); // the boss quest is at its last value

		recorder.Kill(QuestKillType.Total);
		recorder.Kill(QuestKillType.StageBoss);

		Assert.Equal(1, recorder.ProgressQuestList[100001].added); // any difficulty
		Assert.Equal(1, recorder.ProgressQuestList[100002].added); // hard only
		Assert.Equal(0, recorder.ProgressQuestList[100003].added); // already done
		Assert.False(recorder.ProgressQuestList.ContainsKey(100004)); // normal only
		// Only the quests that counted are queued to be sent, each once and in this order.
		Assert.Equal(new[] { 100001, 100002 }, recorder.SendDataUpdateQuestQueue.ToArray());

		// easy has two names (easy, diff_1): a quest's condition may name it by either
		QuestStepElement normalBoss = QuestContainer.Instance.GetQuestStepElement(100004, 1);
		SceneManager.LoadStageInfo(new StageLevelInfo { _type = StageType.normal, _difficulty = StageDifficulty.easy });
		recorder.setStageLevelInfo();
		try
		{
			foreach (string easy in new[] { "easy", "diff_1" })
			{
				recorder.CheckQuestType(new QuestStepElement { _id = 100004, _step = 1, _value = 1, _type = "StageBoss", _condition = easy });
				// The entry is removed each round, so each kill starts a fresh count and the
				// expected value is always 1.
				recorder.ProgressQuestList.Remove(100004);
				recorder.Kill(QuestKillType.StageBoss);
				Assert.Equal(1, recorder.ProgressQuestList[100004].added);
			}
		}
		finally { recorder.CheckQuestType(normalBoss); recorder.ProgressQuestList.Remove(100004); }

		SceneManager.LoadStageInfo(new StageLevelInfo { _type = StageType.freePlay, _difficulty = StageDifficulty.hard });
		recorder.setStageLevelInfo();
		recorder.Kill(QuestKillType.Total);
		// The count is still the 1 from the hard-stage kill above.
		Assert.Equal(1, recorder.ProgressQuestList[100001].added); // free play counts for nothing

		int sent = 0;
		recorder.SendDataUpdateQuestAction = () => sent++;
		// Loading the Lobby sends the queued counts, and the whole queue goes out in a single
		// send.
		Scene("Lobby", () => { }); // back in the lobby, the counts go to the server
		recorder.SendDataUpdateQuestAction = null;
		Assert.Equal(1, sent);
	}

	[Fact]
	public void CartonTimeIsOverWhenItsDurationHasPassedInFrames()
	{
		// 0.5 s is 30 frames. After 15 frames (0.25 s) half has passed, and after 31 (about 0.52
		// s) it is over and the share stays at 1. Reset starts again from 0.
		var timer = new CartonTime(0.5f);
		Frames(15);
		Assert.False(timer.CheckTimeOver());
		Assert.InRange(timer.GetPassedPercentage(), 0.45f, 0.55f);
		Frames(16);
		Assert.True(timer.CheckTimeOver());
		Assert.Equal(1f, timer.GetPassedPercentage());
		timer.Reset();
		Assert.False(timer.CheckTimeOver());
		Assert.Equal(0f, timer.GetPassedPercentage());
	}
}
