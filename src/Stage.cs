/*
 * Runs one stage: it loads the stage data for the current level, schedules stage pieces to appear
 * as a distance meter would reach them, and at the end sends the result to the server or returns
 * to the lobby. loadStagePiece queues one batch of elements, up to and including the next boss
 * element, and starts a timed coroutine per element; createStagePiece pops the queue, spawns the
 * piece and makes this Stage its manager. A registry of NPCs lets area damage reach all of them at
 * once.
 */
using DG.Tweening;
using NetworkModule;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class R_NpcInStage
{
    public int npcNumInStage;
    public R_NpcStatus npcStatus;
}

public class Stage : BaseSpawner
{
    [HideInInspector]
    public string loadStageName;

    public StagePiece StagePiecePrefab;

    /// <summary>
    /// Distance covered so far; FixedUpdate adds to it while canRun is true, and checkNextStage
    /// resets it to 0.
    /// </summary>
    [HideInInspector]
    public float curMeter;
    /// <summary>
    /// Distance at which the next piece is scheduled: it starts at FirstStagePieceMeter, grows by
    /// each element's lengthMeter and goes back to 0 after a boss element.
    /// </summary>
    int nextMeter = 0;

    /// <summary>
    /// Index into loadData.elementList where the next loadStagePiece call starts; it moves to just
    /// past each boss element.
    /// </summary>
    int curSequence = 0;

    [HideInInspector]
    Queue<StageElement> stageInfo;

    [SerializeField]
    public StageData loadData;

    [HideInInspector]
    public string curStagePieceName;

    private InGameScene _sceneMgr;

    bool canRun = true;

    private List<R_NpcInStage> R_AllNpcListInStage;   //스테이지내 모든 npc 총합 관리. 재질 변경을 위한 대미지 판정떄문에. 다른 용도로 쓰지는 말자.
    private int npcNumInStage = 0;                    //스테이지내 현재 유니크한 숫자 카운팅. CountingNum가 0일때는 문제 발생. +1 한후 작동.

    /// <summary>
    /// Unity calls this after a scene loads; it waits for the in-game pools, then loads the stage
    /// data for the current level and starts the stage.
    /// </summary>
    IEnumerator OnLevelWasLoaded()
    {   
        // Set before the first yield, so a Start that runs later sees it and does not call Proc a
        // second time.
        execProc = true;
		yield return StartCoroutine(ObjectPoolManager.InGamePooling());
        StageLevelInfo _stageInfo = SceneManager.getStageLevelInfo().Copy();
        // Free play uses the normal stage data; the type is changed on the object Copy returned,
        // and requestStageEndNetwork checks the type that getStageLevelInfo returns, not this one.
        if (_stageInfo._type == StageType.freePlay)
        {
            _stageInfo._type = StageType.normal;
        }
        StageData nextStageData = StageContainer.Instance.getStage(_stageInfo);
        Load(nextStageData);
        Recorder.In.setStageLevelInfo();
        CartonGpgHelper.SetStageLevelInfo();
        R_NpcStatusContainer.Instance.setNextStage(_stageInfo);
        Proc();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (isInit == false)
        {
            isInit = true;
            if (null == StagePiecePrefab)
            {

                return;
            }

            GameObject utill = GameObject.FindGameObjectWithTag(c_gameTag.Utill);
            if (null == utill)
            {

            }

            if (Application.loadedLevelName.CompareTo(SceneNames.InGame.ToString()) == 0)
            {
                GameObject scene = GameObject.FindGameObjectWithTag(c_gameTag.Scene);
                if (null == scene)
                {

                }
                _sceneMgr = scene.GetComponent<InGameScene>();
                if (null == _sceneMgr)
                {

                }
            }
        }
    }

    private void Start()
    {
        if (execProc == false)
        {
            Proc();
        }
    }

    public void Proc()
    {
        if (loadData == null)
        {
            return;
        }

        execProc = true;
        // The first piece appears after FirstStagePieceMeter of distance; the queue is made fresh
        // before makeStageInScene schedules the first batch.
        nextMeter = loadData.FirstStagePieceMeter;
        stageInfo = new Queue<StageElement>();
        makeStageInScene();

    }

    public void stageEnd(bool isStageEnd = true)
    {
        StartCoroutine("stageEndDirection", isStageEnd);
    }

    /// <summary>
    /// With isStageEnd true it waits 2.5 s, starts the clear direction and waits 4 s more before
    /// the result goes out; with false the result goes out at once.
    /// </summary>
    IEnumerator stageEndDirection(bool isStageEnd = true)
    {
        if (isStageEnd == true)
        {
            yield return new WaitForSeconds(2.5f);
            var directionComponent = StageClearDirection.FindObjectOfType<StageClearDirection>();
            directionComponent.directionStart();
            yield return new WaitForSeconds(4.0f);
        }
        requestStageEndNetwork();
    }

    void requestStageEndNetwork()
    {
        StageLevelInfo levelInfo = SceneManager.getStageLevelInfo();
        // Free play sends nothing: it stores the lobby load state and goes straight to the lobby.
        if (levelInfo._type == StageType.freePlay)
        {
            PlayerStatusManager.Instance.setValue(PlayerStatusManager.PlayerStatus.sceneLobbyLoadState, LobbyScene.LoadState.exitFreePlay);

            enterLobby();
            return;
        }

        // the run's score and gold so far: the next stage goes on from them, stage_clear and end_game send them
        ScoreManager.KeepPlayData();

        // Before the request, the pool is recorded for this type, difficulty and level and then
        // cleared, cached assets are dropped, and every tween is paused and killed.
        ObjectPool.Record(levelInfo._type, levelInfo._difficulty, levelInfo._level);
        ObjectPool.Clear();
        ManagedAssetManager.CachingClear();
        DOTween.Validate();
        DOTween.PauseAll();
        DOTween.KillAll();
        DOTween.ClearCachedTweens();
        Dictionary<string, object> sendData = new Dictionary<string, object>();
        if (sendData == null)
        {
            return;
        }

        int gameScore = 0;
        int gameGold = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameGold);
        object _gameScore = PlayerStatusManager.Instance.getValue<object>(PlayerStatusManager.PlayerStatus.gameScore);
        // The stored score holds one float per difficulty and the entry for this difficulty is
        // floored, e.g. difficulty 1 with {120.7, 350.2} sends 350; any other stored form, or a
        // too short array, leaves the score at 0.
        if (_gameScore is float[])
        {
            float[] scoreGroup = _gameScore as float[];
            if (scoreGroup.Length > (int)levelInfo._difficulty)
            {
                gameScore = Mathf.FloorToInt(scoreGroup[(int)levelInfo._difficulty]);
            }
        }

        // Each number after the stage key is its value plus a random fraction from 0.01 to 0.98,
        // since Random.Range with ints excludes its maximum; the whole-number part is the value.
        sendData.Add("data", new object[] {
            PlayerBaseInformationManager.Instance.currentStageInfo.stageKey
            , ((int)levelInfo._type) + UnityEngine.Random.Range(1,99)/100d
            , ((int)levelInfo._difficulty) + UnityEngine.Random.Range(1,99)/100d
            , (levelInfo._level) + UnityEngine.Random.Range(1,99)/100d
            , gameScore + UnityEngine.Random.Range(1,99)/100d
            , gameGold + UnityEngine.Random.Range(1,99)/100d
        });

        StartCoroutine(NetworkManager.Instance.sendData(PacketInfo.stage_clear, sendData));
    }

    public bool checkNextStage()
    {
        stopMeter();
        curMeter = 0;

        StageLevelInfo info = SceneManager.getStageLevelInfo();
        // Fails when the next level would reach STAGE_MAX_COUNT: with a limit of 5, level 4
        // returns false and level 3 becomes 4; the meter is stopped and reset either way.
        if (info._level + 1 >= Constants.STAGE_MAX_COUNT)
        {
            return false;
        }
        info._level++;
        SceneManager.LoadStageInfo(info);
        return true;
    }

    public void enterNextStage()
    {
        stopSpawner();
        SceneManager.LoadScene(SceneNames.LoadPage);
    }

    public void enterLobby()
    {
        DOTween.Validate();
        DOTween.PauseAll();
        DOTween.KillAll();
        DOTween.ClearCachedTweens();
        
        stopSpawner();
        SceneManager.LoadScene(SceneNames.Lobby);
    }

    void stopSpawner()
    {
        R_GeneralSpawner[] spawners = GameObject.FindObjectsOfType<R_GeneralSpawner>();
        for (int i = 0; i < spawners.Length; i++)
        {
            spawners[i].setSpawnEngine(true);
        }
    }

    void makeStageInScene()
    {
        stopMeter();
        loadStagePiece();
        startMeter();
        LobbyItemManager.markFirstEnterance();
    }


    void FixedUpdate()
    {
        if (!canRun)
            return;

        // Inside FixedUpdate Unity returns the fixed step from Time.deltaTime, so curMeter grows
        // by METER_WIEGHT per second of game time.
        curMeter+= Constants.METER_WIEGHT * Time.deltaTime;
    }

    public void stopMeter()
    {
        canRun = false;
    }

    public void startMeter()
    {
        canRun = true;
    }

    public void loadStagePiece()
    {
        StageElement[] list = loadData.elementList;

        // Every element has already been scheduled: the stage-end sequence starts and the loop
        // below does nothing.
        if (curSequence == list.Length)
        {
            stageEnd(true);
        }

        for (int i = curSequence; i < list.Length; i++)
        {
            StageElement element = list[i];

            stageInfo.Enqueue(element);

            // Each piece waits its start distance divided by METER_WIEGHT; with
            // FirstStagePieceMeter 30, lengths 20 and 40 and a weight of 10, the first three
            // pieces wait 3, 5 and 9 seconds.
            float waittime = nextMeter / Constants.METER_WIEGHT;

            // All coroutines of a batch start now with different waits, and each pops the queue
            // head when it fires, so pieces come out in list order as long as the waits increase.
            StartCoroutine(createStagePiece(waittime, i));

            nextMeter = nextMeter + element.lengthMeter;

            // A boss element closes the batch: the next call resumes after it, and its first piece
            // waits no distance.
            if (element.lengthMeter == (int)Carton.Database.StagePiece.LengthMeter.boss20 || element.lengthMeter == (int)Carton.Database.StagePiece.LengthMeter.boss50)
            {
                curSequence = i + 1;
                nextMeter = 0;
                break;
            }
        }
    }

    public void Load(StageData data)
    {
        loadStageName = data.name;
        loadData = data;
    }

    public IEnumerator createStagePiece(float waitTime, int sequence)
    {
        yield return new WaitForSeconds(waitTime);
        StageElement data = stageInfo.Dequeue();

        StagePiece stagePiece = ObjectPoolExtensions.Spawn<StagePiece>(StagePiecePrefab);
        stagePiece.name = "StagePiece_" + data.stagePieceName;
        stagePiece.transform.parent = transform;
        stagePiece.manager = this;

        StagePieceData stagePieceSpawner = null;
        bool found = StagePieceContainer.Instance.Elements.TryGetValue(data.stagePieceName, out stagePieceSpawner);

        if (!found)
        {

        }

        // sequence is the element's index in the whole stage list, not its position within the
        // batch.
        stagePiece.Load(stagePieceSpawner, sequence);

        stagePiece.Proc();
        curStagePieceName = data.stagePieceName;
    }

    public void GM_StageClear()
    {
        ScoreManager.AddOnePlayDataScore();
        // Stopping all coroutines also cancels pieces still waiting to appear and any stage-end
        // sequence already running.
        StopAllCoroutines();

        StringBuilder closeLog = new StringBuilder();
        closeLog.AppendFormat("{0} child count {1}", name, transform.childCount);
        closeLog.AppendLine();

        StagePiece[] stagePieces = GetComponentsInChildren<StagePiece>();
        foreach (var stagePiece in stagePieces)
        {
            closeLog.AppendFormat("Close : {0}", stagePiece.name);
            closeLog.AppendLine();
            stagePiece.Close();
        }

        stageEnd(false);
    }

    /// <summary>
    /// 스테이지에 등록된 npc를 관리하기 위한 로직
    /// </summary>
    /// <param name="_npcStatus"></param>
    /// <returns>npc 고유id반환</returns>
    public int R_registNpc(R_NpcStatus _npcStatus)
    {
        //1. 스테이지에 등록된 npcStatus정보리스트에 현재 생성된 npc reg
        //2. 객체 반환

        if (R_AllNpcListInStage == null)
        {
            R_AllNpcListInStage = new List<R_NpcInStage>();
        }

        // Ids start at 0 and rise by one per registration, and none is given out twice: three NPCs
        // get 0, 1 and 2.
        R_NpcInStage _npcInstage = new R_NpcInStage();
        _npcInstage.npcNumInStage = npcNumInStage;
        _npcInstage.npcStatus = _npcStatus;

        R_AllNpcListInStage.Add(_npcInstage);

        int returnNpcNum = npcNumInStage;
        npcNumInStage++;
        return returnNpcNum;
    }

    /// <summary>
    /// 스테이지에 등록된 npc 를 삭제. 재질변경으로 인해 모든 npc에 대미지부여후 재질 변경시 게임이 멈추는 경우 발견후 예외처리
    /// </summary>
    /// <param name="npcNumInStage"></param>
    public void R_OutNpc(int npcNumInStage)
    {
        // Only the first entry with this id is removed; the parameter hides the counter field of
        // the same name.
        for (int i = 0; i < R_AllNpcListInStage.Count; i++)
        {
            if (R_AllNpcListInStage[i] == null)
            {
                continue;
            }
            if(R_AllNpcListInStage[i].npcNumInStage == npcNumInStage)
            {
                R_AllNpcListInStage.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// 스테이지에 등록된 모든 npc에 와이드 대미지 부여..(재질 변경)
    /// </summary>
    /// <param name="wideAreaDamage"></param>
    public void R_AllNpcDamaged(float wideAreaDamage)
    {
        if (R_AllNpcListInStage == null || R_AllNpcListInStage.Count == 0)
        {
            return;
        }

        for (int i = 0; i < R_AllNpcListInStage.Count; i++)
        {
            // Null entries, entries without a status and NPCs whose object is inactive are skipped
            // and not hurt.
            if (R_AllNpcListInStage[i] == null)
            {
                continue;
            }

            if (R_AllNpcListInStage[i].npcStatus == null)
            {
                continue;
            }
            
            if(R_AllNpcListInStage[i].npcStatus.gameObject.activeSelf == false)
            {
                continue;
            }


                R_AllNpcListInStage[i].npcStatus.Hurt(wideAreaDamage);

            // This runs once for every NPC that was hurt, not once per call.
            StoreHouse.In.vacateBulletHouse();
        }
    }
}
