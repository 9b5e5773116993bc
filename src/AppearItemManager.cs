/*
 * Spawns a buff item at one of a fixed set of positions on special stages, again and again. Start
 * loads the prefab and position table, then starts AppearItemProc. After a 10-second wait,
 * makeItem spawns the item and hands it reAppearItem as a callback, which restarts the wait.
 * prevPosIndex carries over between spawns, so when more than one position exists, two items in a
 * row never share a position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AppearItemManager : MonoBehaviour {

	// prefab
	private DropItemAction AppearItemPrefab;

	private Transform _transform;

	// pos
	private List<Vector3>[] appearItemPosList;

	private int currentStageLevel = 0;	// 0(초반), 1(중반), 2(후반) ...

	private int prevPosIndex = 0;

	void Start() {

		if(SceneManager.getStageType() != StageType.special) { return; }

		_transform = transform;
		prevPosIndex = -1;

		// load
		LoadPrefab();
		
		// set value
		setAppearItemPos();

		currentStageLevel = SceneManager.getStageLevelInfo()._level;

		// Falls back to the level-0 table when the current level has no positions;
		// setAppearItemPos fills only index 0.
		if(appearItemPosList[currentStageLevel] == null || appearItemPosList[currentStageLevel].Count <= 0) {
			currentStageLevel = 0;
		}

		StartCoroutine("AppearItemProc");

	}

	private void LoadPrefab() {

		AppearItemPrefab = ManagedAssetManager.getAsset(ManagedAssetNames.BuffItem, typeof(DropItemAction)) as DropItemAction;
	}

	private void setAppearItemPos() {

		int stageDataCnt = 5;
		appearItemPosList = new List<Vector3>[stageDataCnt];

		// 1스테이지 pos
		appearItemPosList[0] = new List<Vector3>();
		appearItemPosList[0].Add(new Vector3(-10, 10));
		appearItemPosList[0].Add(new Vector3(0, 10));
		appearItemPosList[0].Add(new Vector3(10, 10));
		appearItemPosList[0].Add(new Vector3(-10, 2));
		appearItemPosList[0].Add(new Vector3(0, 2));
		appearItemPosList[0].Add(new Vector3(10, 2));
	}
	private IEnumerator AppearItemProc() {

		yield return new WaitForSeconds(10);

		makeItem();
	}

	private void makeItem() {

		DropItemAction item = null;
		
		int randomValue = prevPosIndex;
		while(randomValue == prevPosIndex && appearItemPosList[currentStageLevel].Count > 1) {
			// [이전 위치 index]와 다른 index가 나올때까지 random
			randomValue = Random.Range(0, appearItemPosList[currentStageLevel].Count);
		}
		// With a single position the loop never runs, so the -1 set in Start is clamped here:
		// Count 1 and prevPosIndex -1 give index 0.
		if(randomValue < 0) {
			randomValue = 0;
		}
		prevPosIndex = randomValue;
		
		item = AppearItemPrefab.Spawn(appearItemPosList[currentStageLevel][randomValue]);
		if(null != item) {
			
			item.transform.parent = _transform;
			item.RandomChangeAction(reAppearItem);
		}
	}

	private void reAppearItem() {
		
		StartCoroutine("AppearItemProc");	// 원위치.
	}

}
