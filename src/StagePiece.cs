/*
 * One stage piece: given its data by Stage, it spawns an R_GeneralSpawner child per element and,
 * once it has no children left, returns itself to the pool under the StagePiece tag. Spawners can
 * register landform objects by sequence number for lookup, and Close makes the spawners explode
 * before waiting for the children to go.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class StagePiece : BaseSpawner
{
    [HideInInspector]
    public string loadStagePieceName;
    public R_GeneralSpawner R_GeneralSpawnerPrefab;

    [SerializeField]
    public StagePieceData loadData;

    [HideInInspector]
    public Stage manager;
    int CurSequenceOnStage;

    private Dictionary<int, GameObject> landformList = new Dictionary<int, GameObject>();

    protected override void OnEnable()
    {
        base.OnEnable();
        if (isInit == false)
        {
            isInit = true;
            if (null == R_GeneralSpawnerPrefab)
            {

                return;
            }
        }
    }

    /// <summary>
    /// Pool reset: landformList is set to null here, so registLandform builds a new one on its next
    /// use.
    /// </summary>
    public override void Clear()
    {
        loadStagePieceName = null;
        loadData = null;
        manager = null;
        CurSequenceOnStage = 0;
        landformList = null;
    }

    private void Start()
    {
        if (execProc == false)
        {
            Proc();
        }
    }

    /// <summary>
    /// Proc needs Load first; without data it does nothing and execProc stays unset.
    /// </summary>
    public void Proc()
    {
        if (loadData == null)
        {
            return;
        }
        execProc = true;

        R_makeGeneralSpawn();
        StartCoroutine(stagepieceEndCheck());
    }

    public void Load(StagePieceData data, int sequence)
    {
        CurSequenceOnStage = sequence;
        loadStagePieceName = data.name;
        loadData = data;
    }

    IEnumerator stagepieceEndCheck()
    {
        // Finishes on the first frame with no child transforms, after the spawners under this
        // piece are gone.
        yield return StartCoroutine(CheckChildCountZero(gameObject));

        StagePiece.recycleObjectWithTag(this, gameTag.StagePiece.ToString());
    }

    /// <summary>
    /// R_GeneralSpawner생성 리소스는 R_GeneralSpawnContainer참조
    /// </summary>
    void R_makeGeneralSpawn()
    {
        for (int i = 0; i < loadData.elementList.Length; i++)
        {
            StagePieceElement element = loadData.elementList[i];

            R_GeneralSpawner spawner = ObjectPoolExtensions.Spawn<R_GeneralSpawner>(R_GeneralSpawnerPrefab);
            spawner.name = "R_GeneralSpawner_" + element.GeneralSpawnerName;
            // The world position is set before parenting; assigning transform.parent keeps the
            // world position.
            spawner.transform.position = element.position;
            spawner.transform.parent = transform;
            spawner.startMeter = element.startMeter;
            spawner.manager = this;

            spawner.isBoss = element.isBoss;

            //해당  element에 등록된 데이터를 받아옴
            R_GeneralSpawneElement data = null;
            bool found = R_GeneralSpawnContainer.Instance.Elements.TryGetValue(element.GeneralSpawnerName, out data);

            // A spawner name missing from R_GeneralSpawnContainer sends the new spawner straight
            // back to the pool and the element is skipped.
            if (!found)
            {
                spawner.Recycle();
                continue;
            }

            // i is the element's index in this piece's list.
            spawner.Load(data, i);
            if (element.usingConnectedLandForm)
            {
                spawner.connectedLandformNum = element.ConnectedLandFormNum;
            }
            spawner.Proc();
        }
    }

    public void registLandform(int sequence, GameObject landform)
    {
        if (landformList == null)
        {
            landformList = new Dictionary<int, GameObject>();
        }

        // The first landform registered for a sequence wins; later ones for it are ignored.
        if (landformList.ContainsKey(sequence) == true)
        {
            return;
        }

        landformList.Add(sequence, landform);
    }

    public GameObject findLandform(int index)
    {
        // Returns null when nothing is registered or the index is unknown.
        if (landformList == null || landformList.Count == 0)
        {
            return null;
        }

        GameObject result = null;
        landformList.TryGetValue(index, out result);
        return result;
    }

    public void Close()
    {
        StopAllCoroutines();

        StringBuilder closeLog = new StringBuilder();
        closeLog.AppendFormat("{0} child count {1}", name, transform.childCount);
        closeLog.AppendLine();

        R_GeneralSpawner[] spawners = GetComponentsInChildren<R_GeneralSpawner>();
        foreach (var child in spawners)
        {
            // A null entry ends Close right here, before the end check is restarted.
            if (null == child)
            {
                return;
            }

            closeLog.AppendFormat("Close : {0}", child.name);
            closeLog.AppendLine();

            // Only spawners directly under a StagePiece-tagged parent explode; deeper ones are
            // passed over.
            if (!child.transform.parent.CompareTag(c_gameTag.StagePiece))
                continue;

            child.explosion();
        }

        // StopAllCoroutines above cancelled the first end check, so it is started again.
        StartCoroutine(stagepieceEndCheck());
        return;
    }
}
