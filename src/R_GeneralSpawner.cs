/*
 * Spawns one element's npcs for a StagePiece. Load must set the data first: Proc, or Start if Proc
 * was not called, runs the spawnProc coroutine, and Proc does nothing without data. The coroutine
 * waits for startMeter converted to time and makes or attaches a landform. It then spawns the npc
 * list in timed groups and waits on CheckChildCountZero. A boss spawner that was not stopped then
 * ends the stage, and the spawner recycles itself. Meanwhile Update moves the landform and
 * recycles it once spawning has ended and no npc stands on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// StagePiece가 배치하는 스포너. R_GeneralSpawnContainer의 데이터대로 startMeter에 도달하면 npc를 생성한다.
/// </summary>
public class R_GeneralSpawner : BaseSpawner
{
    [HideInInspector]
    public R_GeneralSpawneElement loadData;

    [HideInInspector]
    public StagePiece manager;
    [HideInInspector]
    public int startMeter;
    [HideInInspector]
    public bool isBoss;
    [HideInInspector]
    public int connectedLandformNum = -1;      // 같은 StagePiece의 다른 스포너가 만든 지형에 npc를 올린다

    /// <summary>
    /// Set by Load. It is the key this spawner's landform is registered under in manager.
    /// </summary>
    int CurSequenceOnStagePiece;
    bool stopSpawn = false;
    bool spawnEnd = false;

    Transform _transform;
    Transform landform;                         // 이 스포너가 만든 지형
    Transform npcParent;
    float landformDownSpeed = 0;
    /// <summary>
    /// A falling landform counts as off screen below this y.
    /// </summary>
    readonly float landformOutLine = -30f;

    protected override void OnEnable()
    {
        base.OnEnable();
        // Caches the transform once, so a pooled spawner does not fetch it again.
        if (isInit == false)
        {
            isInit = true;
            _transform = transform;
        }
    }

    public override void Clear()
    {
        // Resets every field to its default so a reused spawner starts fresh; connectedLandformNum
        // goes back to -1, which means not connected.
        loadData = null;
        manager = null;
        startMeter = 0;
        isBoss = false;
        connectedLandformNum = -1;
        CurSequenceOnStagePiece = 0;
        stopSpawn = false;
        spawnEnd = false;
        landform = null;
        npcParent = null;
        landformDownSpeed = 0;
    }

    private void Start()
    {
        // Skips Start's call when Proc already ran, so no second coroutine starts.
        if (execProc == false)
        {
            Proc();
        }
    }

    public void Load(R_GeneralSpawneElement data, int sequence)
    {
        CurSequenceOnStagePiece = sequence;
        loadData = data;
    }

    public void Proc()
    {
        if (loadData == null)
        {
            return;
        }
        execProc = true;

        StartCoroutine(spawnProc());
    }

    /// <summary>
    /// true면 더 이상 npc를 생성하지 않는다
    /// </summary>
    public void setSpawnEngine(bool isStop)
    {
        stopSpawn = isStop;
    }

    /// <summary>
    /// 생성을 멈추고 생성된 npc를 모두 정리
    /// </summary>
    public void explosion()
    {
        setSpawnEngine(true);

        // Only npcs under this object are closed. Npcs placed on a connected landform belong to
        // another spawner.
        R_NpcStatus[] npcs = GetComponentsInChildren<R_NpcStatus>();
        for (int i = 0; i < npcs.Length; i++)
        {
            npcs[i].Close();
        }
    }

    void Update()
    {
        if (landform == null)
        {
            return;
        }

        // A downSpeed of 0 leaves the landform in place, and the cleanup below then recycles it
        // without waiting for it to leave the screen.
        if (0 < landformDownSpeed)
        {
            landform.position += Vector3.down * landformDownSpeed * Time.deltaTime;
        }

        // 생성이 끝났고 올라간 npc가 없는 지형은 화면 밖으로 나가면(멈춘 지형은 바로) 지형 위의 이펙트와 함께 회수
        if (spawnEnd && (landformDownSpeed <= 0 || landform.position.y < landformOutLine)
            && landform.GetComponentsInChildren<R_NpcStatus>().Length == 0)
        {
            RecycleObject[] list = landform.GetComponentsInChildren<RecycleObject>(true);
            for (int i = list.Length - 1; i >= 0; i--)
            {
                list[i].Recycle();
            }
            // The landform is checked again because recycling what lies on it can change it.
            if (landform != null && landform.parent == _transform)
            {
                Destroy(landform.gameObject);
            }
            landform = null;
        }
    }

    IEnumerator spawnProc()
    {
        yield return new WaitForSeconds(convertMeterToTime(startMeter));

        // A spawner stopped during the delay makes no landform. The group loop still runs, but it
        // breaks before spawning anything.
        if (stopSpawn == false)
        {
            makeLandform();
            if (isBoss)
            {
                showApproachWarning();
            }
        }

        List<SpawnNpcData> list = loadData.spawnNpcList;
        // The <= runs refeatCount + 1 groups, so a refeatCount of 2 gives 3 groups.
        for (int n = 0; n <= loadData.refeatCount; n++)
        {
            // 이번 그룹에서 각 npc가 나오는 시간
            List<KeyValuePair<float, SpawnNpcData>> order = new List<KeyValuePair<float, SpawnNpcData>>();
            for (int i = 0; list != null && i < list.Count; i++)
            {
                float time = list[i].spawnWaitTime;
                // Each npc gets its own random extra delay, and only when the max is above 0.
                if (0 < loadData.randomCreateTimeMax)
                {
                    time += Random.Range(loadData.randomCreateTimeMin, loadData.randomCreateTimeMax);
                }
                order.Add(new KeyValuePair<float, SpawnNpcData>(time, list[i]));
            }
            // Sorting lets the loop wait only for the gaps. Times of 1.5, 0.5 and 1.0 give a wait
            // of 0.5 before each spawn, and equal times spawn with no wait.
            order.Sort((a, b) => a.Key.CompareTo(b.Key));

            float curTime = 0;
            for (int i = 0; i < order.Count; i++)
            {
                if (curTime < order[i].Key)
                {
                    yield return new WaitForSeconds(order[i].Key - curTime);
                    curTime = order[i].Key;
                }
                // This check comes after the wait, so a stop that arrives during a wait cancels
                // that spawn.
                if (stopSpawn)
                {
                    break;
                }
                spawnNpc(order[i].Value);
            }

            if (stopSpawn)
            {
                break;
            }
            // No interval follows the last group.
            if (n < loadData.refeatCount && 0 < loadData.refeatInterval)
            {
                yield return new WaitForSeconds(loadData.refeatInterval);
            }
        }

        // This lets Update start cleaning up the landform.
        spawnEnd = true;

        yield return StartCoroutine(CheckChildCountZero(gameObject));

        // 보스가 사라지면 스테이지 종료
        if (isBoss && stopSpawn == false && manager != null && manager.manager != null)
        {
            manager.manager.stageEnd(true);
        }

        recycleObjectWithTag(this, c_gameTag.GeneralSpawner);
    }

    void makeLandform()
    {
        npcParent = _transform;

        // The spawner attaches to the other landform only when it is found and active; otherwise
        // npcs fall back to this transform.
        if (manager != null && 0 <= connectedLandformNum)
        {
            GameObject connected = manager.findLandform(connectedLandformNum);
            if (connected != null && connected.activeSelf)
            {
                npcParent = connected.transform;
            }
            return;
        }

        landformOption option = loadData.landformOptionData;
        if (option == null)
        {
            return;
        }

        GameObject prefab = null;
        if (option.useEmptyLandform)
        {
            prefab = Resources.Load("Prefabs/Spawner/EmptyLandform", typeof(GameObject)) as GameObject;
        }
        else if (option.prefab != null)
        {
            prefab = option.prefab;
        }
        else if (!string.IsNullOrEmpty(option.prefabName))
        {
            prefab = ManagedAssetManager.getAsset(option.prefabName) as GameObject;
        }
        if (prefab == null)
        {
            return;
        }

        GameObject landformObj = ObjectPool.Spawn(prefab, _transform.position, Quaternion.identity);
        landform = landformObj.transform;
        // The landform moves with the spawner. Flipping it negates scale.x, which spawnNpc reads
        // to mirror its offsets.
        landform.parent = _transform;
        if (option.flip)
        {
            Vector3 scale = landform.localScale;
            scale.x = -scale.x;
            landform.localScale = scale;
        }
        landformDownSpeed = option.downSpeed;
        npcParent = landform;

        if (manager != null)
        {
            manager.registLandform(CurSequenceOnStagePiece, landformObj);
        }
    }

    void spawnNpc(SpawnNpcData data)
    {
        R_NpcStatus prefab = ManagedAssetManager.getAsset(data.prefabName, typeof(R_NpcStatus)) as R_NpcStatus;
        if (prefab == null)
        {
            return;
        }

        Vector3 offset = data.position;
        // The range is halved, so the spread is centred: a randomRectSize.x of 4 gives an offset
        // of ±2.
        offset.x += Random.Range(-loadData.randomRectSize.x, loadData.randomRectSize.x) * 0.5f;
        offset.y += Random.Range(-loadData.randomRectSize.y, loadData.randomRectSize.y) * 0.5f;
        // Mirrors the offset to match a flipped landform.
        if (landform != null && landform.localScale.x < 0)
        {
            offset.x = -offset.x;
        }

        R_NpcStatus npc = ObjectPoolExtensions.Spawn<R_NpcStatus>(prefab, _transform.position + offset, Quaternion.identity);
        npc.transform.parent = npcParent != null ? npcParent : _transform;
        npc.Load(data.prefabName, manager != null ? manager.manager : null);

        R_FsmSupport fsmSupport = npc.GetComponent<R_FsmSupport>();
        FsmTemplateElement fsmData = FsmTemplateContainer.Instance.Find(data.loadFsm);
        // The FSM is loaded only when both the component and the template exist.
        if (fsmSupport != null && fsmData != null)
        {
            fsmSupport.Load(fsmData);
        }
    }

    void showApproachWarning()
    {
        UIIngameFxManager fx = FindObjectOfType<UIIngameFxManager>();
        if (fx != null && fx.approachWarningFx != null)
        {
            fx.StartCoroutine(fx.doShowApproachWarning());
        }
    }
}
