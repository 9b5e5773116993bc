/*
 * Builds and scrolls a stage's vertically moving backdrop: ground pieces, sky tiles and drifting
 * clouds, all cloned from cached prefabs and parented under this object. OnEnable reads the
 * current stage from SceneManager, loads the prefab templates, and builds the clones. It then
 * releases the templates and their cache entries, since only the clones are needed afterwards.
 * Each frame, Update moves the ground and sky lists downward and recycles or drops pieces that
 * pass below -70. Each cloud runs its own endless tween loop. One StringBuilder is shared by every
 * name-building step, so each step resets it before use.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Core.Surrogates;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using Holoville.HOTween;
using System.Text;

public class R_BackgroundManager : MonoBehaviour {

	/// <summary>
	/// Guards the OnEnable setup so the clones are built only once, even if the component is
	/// disabled and re-enabled.
	/// </summary>
	private bool init = false;

	/// <summary>
	/// Reused for every asset and sprite name. lastLandformLoopSpriteName is read from whatever it
	/// holds right after makeLandform's loop.
	/// </summary>
	private System.Text.StringBuilder sb;

    private Transform _transform;

    private List<Transform> backgroundTransformList = null;
    private List<Transform> landformTransformList = null;

	private List<tk2dSprite> backgroundSpriteList = null;
	private List<tk2dSprite> landformSpriteList = null;

    private BackgroundMovementType currentMovementType = BackgroundMovementType.OneMap;
    private int currentLevel = 0;

    private Vector3 startPosition = Vector3.zero;

    /// <summary>
    /// Vertical spacing between stacked pieces, set to 51 while building. getContainsBackground
    /// also uses it as each piece's height.
    /// </summary>
    private float recycleOffset       = 0f;
    /// <summary>
    /// Topmost sky tile; backgroundUpdate stacks the recycled tile 51 above it.
    /// </summary>
    private Transform lastObject      = null;

    /// <summary>
    /// Index of the lowest sky tile. It rotates 0..2 instead of reordering backgroundTransformList.
    /// </summary>
    private int firstObjectIndex      = 0;

    /// <summary>
    /// Half a piece (25.5) for LastMap_Stop stages; it lowers the world-y at which ground scrolling
    /// halts.
    /// </summary>
    private float lastLandformOffset  = 0f;
    /// <summary>
    /// Sprite that every recycled ground piece shows on LastMap_Loop stages.
    /// </summary>
    private string lastLandformLoopSpriteName = null;

    private float landformMoveSpeed     = 0;
    private float backgroundMoveSpeed   = 0;
    
    /// <summary>
    /// Separate depths for sky, sky clouds, ground and ground clouds. applyCloudTween picks a cloud
    /// depth by level.
    /// </summary>
    private float backgroundZ           = 100f;
    private float backgroundCloudZ      = 90f;
    private float landformZ             = 50f;
    private float landformCloudZ        = 40f;

	/// <summary>
	/// Template cloned for both ground and sky pieces; SetSprite swaps the frame on each clone.
	/// ClearPrefab nulls it after building.
	/// </summary>
	private tk2dSprite sharedBackground					= null;
	private tk2dSprite sharedCloud						= null;

	

	/// <summary>
	/// Template for special stages: one static SpriteRenderer.
	/// </summary>
	private SpriteRenderer oneBackground				= null;

	/// <summary>
	/// 0 = 고원(스테이지 마무리-중지됨)
	/// 1 = 라플레시아(루프)
	/// 2 = 라그나박사(스테이지시작-중지됨)
	/// 3 = 빅툴 얼굴(루프)
	/// 4 = 롱기누스(루프)
	/// </summary>
	private BackgroundMovementType[] stageType = {
		BackgroundMovementType.OneMap_Loop,
		BackgroundMovementType.LastMap_Stop,
		BackgroundMovementType.LastMap_Stop,
		BackgroundMovementType.LastMap_Loop,
		BackgroundMovementType.LastMap_Loop
	};

	/// <summary>
	/// Indexed by level in Load_Speical; levels past its length use entry 0.
	/// </summary>
	private BackgroundMovementType[] speicalStageType = {
		BackgroundMovementType.OneMap,
		BackgroundMovementType.OneMap,
		BackgroundMovementType.OneMap,
		BackgroundMovementType.OneMap,
		BackgroundMovementType.OneMap
	};

	// 맵조각 (땅)
	private int[] landformCounts = {
		7, // 고원 - 맵조각개수 
		8, // 라플레시아 - 맵조각개수 
		8, // 라그나박사 - 맵조각개수 
		9, // 빅툴 - 맵조각개수 
		8, // 롱기누스 - 맵조각개수 
	};

	/// <summary>
	/// Exclusive upper bound for the random cloud frame index. Levels 2 and 4 are 0, and they load
	/// no cloud asset.
	/// </summary>
	private int[] cloudCounts = { 4, 2, 0, 2, 0 };	// 구름조각의 개수

	// 맵조각(땅) 시작 위치
	private float[] landformStartPosY = {
		41f,	// 고원 - 맵조각 시작 위치, 구름 위치
		-3f,	// 라플레시아 - 맵조각 시작 위치, 구름 위치
		8.2f,	// 라그나박사 - 맵조각 시작 위치, 구름 위치
		8.2f,	// 빅툴 - 맵조각 시작 위치, 구름 위치
		8.2f,	// 롱기누스 - 맵조각 시작 위치, 구름 위치
	};

	// 맵조각(땅) - 이동속도
	private float[] landformSpeed = {
		3.5f,	// 고원 - 맵조각 스피드 
		3.5f,	// 라플레시아 - 맵조각 스피드 
		3.5f,	// 라그나박사 - 맵조각 스피드 
		3.5f,	// 빅툴 - 맵조각 스피드 
		3.5f,	// 롱기누스 - 맵조각 스피드 
	};

	// 배경(하늘) - 이동속도
	private float[] backgroundSpeed = {
		2,	// 고원 - 배경 스피드
		5,	// 라플레시아 - 배경 스피드
		5,	// 라그나박사 - 배경 스피드
		5,	// 빅툴 - 배경 스피드
		5	// 롱기누스 - 배경 스피드
	};

	/// <summary>
	/// Two-digit padded: level 0, piece 3 gives "BG_base_stage01_Land_03".
	/// </summary>
	private static string landformPrefix = "BG_base_stage{0:D2}_Land_{1:D2}";
	private static string mapPrefix = "BG_stage{0:D2}_base";
	/// <summary>
	/// Stage number is unpadded and frame is padded: "cloud_stage1_02".
	/// </summary>
	private static string cloudPrefix = "cloud_stage{0}_{1:D2}";

	/// <summary>
	/// Cache keys remembered so ClearPrefab can evict them after the clones exist.
	/// </summary>
	private string bgAssetName = string.Empty;
	private string bgCloudAssetName = string.Empty;

	/// <summary>
	/// Set by landfromWaitStartMeter after its delay. LastMap_Stop clears it again when the ground
	/// halts.
	/// </summary>
	private bool landformStart = false;

	void OnEnable()
	{
		// Stage info must already be stored through SceneManager.LoadStageInfo or checkStageInfo.
		if( init == false )
		{
			init = true;

			_transform = transform;

			StageLevelInfo stageInfo = SceneManager.getStageLevelInfo();

			StageType type = stageInfo._type;
			// Free play reuses the normal stage backdrops.
			if (type == StageType.freePlay) {
				type = StageType.normal;
			}

			int level = stageInfo._level;

			if (sb == null) {
				sb = new System.Text.StringBuilder ();
			}
			sb.Length = 0;

			// Load must run before ClearPrefab, because Load clones the templates that ClearPrefab
			// then discards.
			Load (type , level);
			ClearPrefab(level);
		}
	}

	void OnDestroy()
	{
		sb = null;
	}

	/// <summary>
	/// Stage types other than normal and special build nothing.
	/// </summary>
	void Load( StageType type , int level )
	{
		switch( type )
		{
			case StageType.normal:
				normal_LoadPrefab( level );
				Load_Normal( level );
				break;

			case StageType.special:
				speical_LoadPrefab( level );
				Load_Speical( level );
				break;			
		}
	}

	/// <summary>
	/// Asset numbers are 1-based, so level 0 requests asset 1.
	/// </summary>
	private void normal_LoadPrefab( int level )
	{
		sb.Length = 0;
		sb.AppendFormat(ManagedAssetNames.BG, level + 1 );
		bgAssetName = sb.ToString();

		GameObject bgObj = ManagedAssetManager.getAsset(sb.ToString()) as GameObject;
		sharedBackground = bgObj.GetComponent<tk2dSprite>();

		// 배경 구름
		if( level != 2 && level != 4 )
		{
			// Only levels other than 2 and 4 load a cloud template, matching their non-zero
			// cloudCounts.
			sb.Length = 0;
			sb.AppendFormat(ManagedAssetNames.BGCloud, level + 1 );
			bgCloudAssetName = sb.ToString();

			GameObject bgCloudObj = ManagedAssetManager.getAsset(sb.ToString()) as GameObject;
			if( bgCloudObj != null )
			{
				sharedCloud = bgCloudObj.GetComponent<tk2dSprite>();
			}
		}
	}

	/// <summary>
	/// Special stages load a plain SpriteRenderer prefab instead of a tk2dSprite.
	/// </summary>
	private void speical_LoadPrefab( int level )
	{
		sb.Length = 0;
		sb.AppendFormat(ManagedAssetNames.BGSpecial, level + 1 );
		bgAssetName = sb.ToString();

		GameObject bgObj = ManagedAssetManager.getAsset(sb.ToString()) as GameObject;
		oneBackground = bgObj.GetComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Clouds keep animating after this because applyCloudTween works only on clones already made.
	/// </summary>
	private void ClearPrefab( int level )
	{
		sharedBackground = null;
		sharedCloud = null;
		oneBackground = null;

		if( string.IsNullOrEmpty( bgAssetName ) == false )
		{
			ManagedAssetManager.CachingClear( bgAssetName );
			bgAssetName = null;
		}

		if( string.IsNullOrEmpty( bgCloudAssetName ) == false )
		{
			ManagedAssetManager.CachingClear( bgCloudAssetName );
			bgCloudAssetName = null;
		}
	}

    //스테이지에 쓰이는 해당 배경을 로드한다.
    private void Load_Normal( int level )
    {
		// level indexes the five-entry stage arrays, so it must be 0..4.
		this.firstObjectIndex = 0;
		
		backgroundMoveSpeed = backgroundSpeed[level];
		// Fixed ground speed, equal to every landformSpeed entry.
		landformMoveSpeed = 3.5f;

        // makeLandform must run before makeBackground and makeCloud. It saves the loop sprite name
        // from sb before they reuse it, and makeBackground may overwrite lastObject.
        currentMovementType = stageType[level];
        currentLevel = level;

        // 땅을 만든다.
        makeLandform(level);

        // 배경을 만든다(하늘)
        makeBackground(level);

        // 구름을 만든다. 
        makeCloud(level);

		// Ground starts moving after one meter's worth of time; the sky moves from the first
		// frame.
		StartCoroutine(landfromWaitStartMeter(1));

    }

	private void Load_Speical( int level )
	{
		// Zero speeds plus no lists mean special backdrops never scroll.
		backgroundMoveSpeed = 0f;
		landformMoveSpeed = 0f;

		if( speicalStageType.Length <= level )
		{
			currentMovementType = speicalStageType[0];
		}
		else
		{
			currentMovementType = speicalStageType[level];
		}
		
		currentLevel = level;

		makeOneMap( level );
	}

	/// <summary>
	/// One clone at local y 12 under this object, with nothing tracked for scrolling.
	/// </summary>
	private void makeOneMap( int level )
	{
		Vector3 worldPosition = Vector3.zero;
		worldPosition.y = 12;

		SpriteRenderer spriteObj = Instantiate( oneBackground ) as SpriteRenderer;
		spriteObj.transform.parent = _transform;
		spriteObj.transform.localPosition = worldPosition;
	}
    
    //땅을 만든다.
    private void makeLandform(int level)
    {
        // Lists are reused across calls rather than reallocated.
        if (null == landformTransformList)
        {
            landformTransformList = new List<Transform>();
        }
        else
        {
            landformTransformList.Clear();
        }

        if (null == landformSpriteList)
        {
            landformSpriteList = new List<tk2dSprite>();
        }
        else
        {
            landformSpriteList.Clear();
        }

        Vector3 worldPosition = Vector3.zero;
		// Pieces stack upward from a per-level start, e.g. level 1 places pieces at -3, 48, 99 and
		// so on.
		worldPosition.y = landformStartPosY[level];
		worldPosition.z = landformZ;

        int count = landformCounts[level];

		bool skiped = false;

		// Each pass clones the template, sets its frame and name from landformPrefix, and places
		// it one spacing above the previous piece.
		for( int i=0; i<count; ++i )
        {
			tk2dSprite spriteObj = Instantiate(sharedBackground) as tk2dSprite;

			if( spriteObj != null )
			{
				sb.Length = 0;
				sb.AppendFormat( landformPrefix , level+1 , i );

				spriteObj.SetSprite(sb.ToString());
				spriteObj.name = sb.ToString();
				spriteObj.transform.parent = _transform;

				spriteObj.transform.localPosition = worldPosition;

				spriteObj.renderer.sortingLayerName = gameSortingLayers.landform.ToString();

				recycleOffset = 51;

				// 다음 위치 지정.
				worldPosition.y += recycleOffset;

				landformTransformList.Add( spriteObj.transform );
				landformSpriteList.Add(spriteObj);
			}

			// 제올로스 스킵 처리
			if( level == 4 && i == 0 && skiped == false )
			{
				// At level 4 the first pass repeats once. i returns to -1, the loop makes it 0
				// again, and Land_00 is created twice (at 8.2 and 59.2), giving 9 pieces from a
				// count of 8.
				skiped = true;

				--i;
			}

		}
       
        // The list must be non-empty here; at least one clone has to succeed.
        lastObject = landformTransformList[landformTransformList.Count - 1];

		// With spacing 51 the offset is 25.5, so landformUpdate halts when the last piece reaches
		// world y 15.
		if (currentMovementType == BackgroundMovementType.LastMap_Stop)
		{
			lastLandformOffset = recycleOffset / 2;
		}

		if( currentMovementType == BackgroundMovementType.LastMap_Loop )
		{
			// sb still holds the last piece's name, e.g. level 3 (count 9) gives
			// "BG_base_stage04_Land_08".
			lastLandformLoopSpriteName = sb.ToString();
		}
    }

    //배경을 만든다.
    private void makeBackground(int level)
    {
		// Sky tiles are built only for OneMap stages. Otherwise the lists stay as they were and
		// backgroundUpdate returns early if they are null.
		if( stageType[level] != BackgroundMovementType.OneMap ) // 뱡향, 맵 타입이 무한 루프맨 경우.
        {
            return;
        }

        if (null == backgroundTransformList)
        {
            backgroundTransformList = new List<Transform>();
        }
        else
        {
            backgroundTransformList.Clear();
        }

		if (null == backgroundSpriteList)
		{
			backgroundSpriteList = new List<tk2dSprite>();
		}
		else
		{
			backgroundSpriteList.Clear();
		}

        startPosition = Vector3.zero;

        Vector3 worldPosition = startPosition;
		worldPosition.z = backgroundZ;

        // Three tiles at y 0, 51 and 102 form the ring that backgroundUpdate recycles.
        for ( int i = 0; i < 3; ++i )
        {
			tk2dSprite spriteObj = Instantiate(sharedBackground) as tk2dSprite;

			if( spriteObj != null )
			{
				sb.Length = 0;
				sb.AppendFormat( mapPrefix , level + 1 );

				spriteObj.SetSprite(sb.ToString());
				spriteObj.transform.parent = _transform;
				
				spriteObj.transform.localPosition = worldPosition;

				spriteObj.renderer.sortingLayerName = gameSortingLayers.background.ToString();

				recycleOffset = 51;

				// 다음 위치 지정.
				worldPosition.y += recycleOffset;

				backgroundTransformList.Add( spriteObj.transform );
				backgroundSpriteList.Add(spriteObj);
			}
		}
        lastObject = backgroundTransformList[backgroundTransformList.Count - 1];
        firstObjectIndex = 0;
    }

    //스테이지에 맞는 구름을 생성한다.
    private void makeCloud(int level)
    {
        // Levels 0, 1 and 3 get six cloud clones each. Level 0 draws them on the background_middle
        // layer, and 1 and 3 on landform_effect. applyCloudTween then picks each cloud's frame and
        // position and starts its fall.
        switch (level)
        {
            case 0: // 고원 - 배경 위에 구름
				string sortName0 = gameSortingLayers.background_middle.ToString();

                for (int i = 0; i < 6; ++i)
                {
					tk2dSprite spriteObj = Instantiate(sharedCloud) as tk2dSprite;
                   
					if( spriteObj != null )
					{
						sb.Length = 0;
						sb.AppendFormat( cloudPrefix , level + 1 , UnityEngine.Random.Range( 0 , cloudCounts[level] ) );

						spriteObj.SetSprite(sb.ToString());
                        spriteObj.transform.parent = _transform;
						spriteObj.renderer.sortingLayerName = sortName0;

                        applyCloudTween(spriteObj.transform);
                    }
                }
                break;

            case 1: // 라플레시아 - 맵조각 위에 구름
				string sortName1 = gameSortingLayers.landform_effect.ToString();
                
				for (int i = 0; i < 6; ++i)
                {
					tk2dSprite spriteObj = Instantiate(sharedCloud) as tk2dSprite;
                    
					if( spriteObj != null )
					{
						sb.Length = 0;
						sb.AppendFormat( cloudPrefix , level + 1 , UnityEngine.Random.Range( 0 , cloudCounts[level] ) );
						spriteObj.SetSprite(sb.ToString());
                        spriteObj.transform.parent = _transform;
						spriteObj.renderer.sortingLayerName = sortName1;

						applyCloudTween(spriteObj.transform);
                    }
                }
                break;
            
            case 2: // 라그나박사 - 구름 없음. 
               
                break;
            
            case 3: // 빅툴 - 맵조각 위에 구름
				string sortName3 = gameSortingLayers.landform_effect.ToString();

                for (int i = 0; i < 6; ++i)
                {
					tk2dSprite spriteObj = Instantiate(sharedCloud) as tk2dSprite;
                    
					if( spriteObj != null )
					{
						sb.Length = 0;
						sb.AppendFormat( cloudPrefix , level + 1 , UnityEngine.Random.Range( 0 , cloudCounts[level] ) );
						spriteObj.SetSprite(sb.ToString());
                        spriteObj.transform.parent = _transform;
						spriteObj.renderer.sortingLayerName = sortName3;

						applyCloudTween(spriteObj.transform);
                    }
                }
                break;
            
            case 4: // 롱기누스 - 구름 없음. 
               
                break;
        }      
    }

    /// <summary>
    /// Ground moves before the sky each frame; each method returns early when it has nothing to
    /// move.
    /// </summary>
    private void Update()
    {
        landformUpdate();
        backgroundUpdate();
    }
    
    private void landformUpdate()
    {
		if (landformStart == false) {
			return;
		}

		if ((landformTransformList == null) || (0 == landformTransformList.Count))
        {
            return;
        }

		// The factor is the constant 0.9999. At speed 3.5 and 60 fps, each piece drops about 3.5 /
		// 60 * 0.9999 ≈ 0.0583 per frame.
		float scrollFactor = 1f;

		scrollFactor -= 0.0001f;

		for (int i = 0; i < landformTransformList.Count; i++)
        {
			Vector3 worldPosition = landformTransformList[i].localPosition;
			float move = landformMoveSpeed * Time.deltaTime * scrollFactor;
			worldPosition.y -= move;
			landformTransformList[i].localPosition = worldPosition;
        }

        switch (currentMovementType)
        {
            case BackgroundMovementType.LastMap_Loop:
                break;
            
            case BackgroundMovementType.LastMap_Stop:

                int lastIndex = landformTransformList.Count - 1;
                
				// Compares the last piece's world y while movement is applied in local space.
				// Clearing the list stops all further ground updates.
				if (landformTransformList[lastIndex].position.y <= 40.5f - lastLandformOffset)
                {
                    landformTransformList.Clear();
                    landformStart = false;
                    return;
                }
                break;
        }
        
        // Only the lowest piece is checked, so at most one piece is recycled or removed per frame.
        if (null != landformTransformList && null != landformTransformList[0])
        {
			if (landformTransformList[0].localPosition.y < -70f)
			{
                // 고원은 뒤에 붙이지 않아. 
				if (currentMovementType != BackgroundMovementType.LastMap_Loop)
				{
                    // Non-looping stages hide and drop pieces that fall below -70; the list
                    // shrinks until it is empty.
                    landformTransformList[0].gameObject.SetActive(false);
                    landformTransformList.RemoveAt(0);
                }
				else
                {
					// Looping stages move the piece 51 above the current top, give it the saved
					// loop sprite, and rotate it to the list's end.
					tk2dSprite sprite = landformTransformList[0].GetComponent<tk2dSprite>();
					sprite.SetSprite( lastLandformLoopSpriteName );

					Vector3 worldPosition = landformTransformList[landformTransformList.Count - 1].localPosition;
					worldPosition.y += 51f;
					landformTransformList[0].localPosition = worldPosition;

                    landformTransformList.RemoveAt(0);
                    landformTransformList.Add(sprite.transform);
                }
            }
        }
    }
    
    /// <summary>
    /// The sky tiles share one speed and move in lockstep.
    /// </summary>
    private void backgroundUpdate()
    {
		if ((backgroundTransformList == null) || (0 == backgroundTransformList.Count))
        {
            return;
        }

		float scrollFactor = 1f;

		scrollFactor -= 0.0001f;

		for (int i = 0; i < backgroundTransformList.Count; i++)
        {
			Vector3 worldPosition = backgroundTransformList[i].localPosition;
			float move = backgroundMoveSpeed * Time.deltaTime * scrollFactor;
			worldPosition.y -= move;
			backgroundTransformList[i].localPosition = worldPosition;
        }

        // The list keeps its build order; only firstObjectIndex moves to mark the lowest tile.
        if ((bool)backgroundTransformList[firstObjectIndex])
        {
			//- 지형의 가장 뒷쪽배경 이 화면 밖을 나가면 배경을 맨 앞쪽으로 보내준다.
			Transform bg = backgroundTransformList[firstObjectIndex];

			if (bg.localPosition.y < -70f)
			{
				// For example, with tiles at -70.1, -19.1 and 31.9, the lowest moves to 82.9 and
				// becomes lastObject.
				Vector3 worldPosition = lastObject.localPosition;
				worldPosition.y += 51f;
				bg.localPosition = worldPosition;
				lastObject = bg;

				++ firstObjectIndex;

				// Wraps after the third tile, matching the three tiles makeBackground builds.
				if (3 <= firstObjectIndex)
				{
					firstObjectIndex = 0;
				}
            }
        }
    }
    
    /// <summary>
    /// 구름 애니메이션
    /// </summary>
	private void cloudUpdate( TweenEvent data )
    {
		// HOTween-style callback; only a Transform passed as the first parameter restarts the
		// cloud.
		if (data.parms[0] is Transform) {
			Transform _trans = data.parms[0] as Transform;

			applyCloudTween( _trans );
		}
    }


	/// <summary>
	/// Target of the DOTween OnComplete below, which makes each cloud loop forever.
	/// </summary>
	private void cloudUpdate2( Transform spriteTransform )
	{
		applyCloudTween (spriteTransform);
	}


	private void applyCloudTween( Transform _trans )
	{
		sb.Length = 0;

		// Integer Random.Range excludes the maximum, so level 0 picks frames 0..3.
		sb.AppendFormat(cloudPrefix , currentLevel + 1 , UnityEngine.Random.Range( 0 , cloudCounts[currentLevel]) );
			
		tk2dSprite sprite = _trans.GetComponent<tk2dSprite>();

		if( sprite != null )
		{
			sprite.SetSprite(sb.ToString());
		}

		// Start heights are above the view. Levels 2 and 4 keep the current position, and level 3
		// also randomizes the scale.
		switch( currentLevel )
		{
			case 0:
				_trans.localPosition = new Vector3(
					UnityEngine.Random.Range(-16, 16f),
					UnityEngine.Random.Range(70, 90f),
					backgroundCloudZ);
				break;

			case 1:
				_trans.localPosition = new Vector3(
					UnityEngine.Random.Range(-30, 30f),
					UnityEngine.Random.Range(70, 90f),
					landformCloudZ);
				break;

			case 2:
				break;

			case 3:
				_trans.localPosition = new Vector3(
					UnityEngine.Random.Range(-35, 35f),
					UnityEngine.Random.Range(70, 200f),
					landformCloudZ);
				// Scale between 0.1 and 1 so level 3 clouds vary in size.
				_trans.localScale = Vector3.one * UnityEngine.Random.Range( 0.1f , 1 );
				break;

			case 4:
				break;
		}

		// SetSpeedBased makes the random 5..9 a speed in units per second rather than a duration.
		// The cloud falls straight down to local y -50 and then restarts with a new frame and
		// position.
		_trans.DOLocalMove(new Vector3( _trans.localPosition.x , -50 , _trans.localPosition.z) , (float)UnityEngine.Random.Range( 5 , 10 ) ).SetSpeedBased().OnComplete(()=>
		{
			cloudUpdate2( _trans );
		});
	}
    
	/// <summary>
	/// 구름 에니에션 월드포지션을 받아서 해당 위치에 있는 배경을 리턴한다.
	/// </summary>
	public Transform getContainsBackground( Vector3 pos )
	{
		//땅에대해 위치 비교
		if (null != landformTransformList)
		{
			// Ground pieces are checked before sky tiles; the first piece whose span contains
			// pos.y wins.
			for (int i = 0; i < landformTransformList.Count; ++i)
			{
				float currentPosY = landformTransformList[i].position.y;
				float currentHeight = recycleOffset;

				// A piece at world y 10 with spacing 51 covers 10 ± 25.5, i.e. -15.5 to 35.5,
				// inclusive at both ends.
				if ((currentPosY - (currentHeight / 2)) <= pos.y
					&& pos.y <= (currentPosY + (currentHeight / 2)))
				{
					return landformTransformList[i];
				}
			}
		}


		//배경에대해 위치 비교
		if (null != backgroundTransformList)
		{
			for (int i = 0; i < backgroundTransformList.Count; ++i)
			{
				float currentPosY = backgroundTransformList[i].position.y;
				float currentHeight = recycleOffset;
				
				if ((currentPosY - (currentHeight / 2)) <= pos.y
					&& pos.y <= (currentPosY + (currentHeight / 2)))
				{
					return backgroundTransformList[i];
				}
			}
		}
		// Null when no tracked piece spans pos.y, e.g. on special stages, which track none.
		return null;
	}
     
	/// <summary>
	/// Delays ground scrolling by the time convertMeterToTime gives for the distance.
	/// </summary>
	private IEnumerator landfromWaitStartMeter(int meter)
	{
		float waitTime = convertMeterToTime(meter);
		yield return new WaitForSeconds(waitTime);
		landformStart = true;
	}

	/// <summary>
	/// Divides meters by Constants.METER_WIEGHT to get seconds for WaitForSeconds.
	/// </summary>
	public float convertMeterToTime(int meter)
	{
		return meter / Constants.METER_WIEGHT;
	}

	/// <summary>
	/// Fades only pieces still active, so ground pieces hidden after leaving the view are skipped.
	/// </summary>
	public void FadeBackground( float tweenTime , bool isClear )
	{
		if (null != landformSpriteList)
		{
			for (int i = 0; i < landformSpriteList.Count; ++i)
			{
				if (landformSpriteList[i] != null
					&& landformSpriteList[i].gameObject.activeSelf)
				{
					FadeTween( landformSpriteList[i] , tweenTime , isClear );
				}
			}
		}

		if (null != backgroundSpriteList) {
			for (int i = 0; i < backgroundSpriteList.Count; ++i) {
				if( backgroundSpriteList[i] != null
				   && backgroundSpriteList[i].gameObject.activeSelf ){
					FadeTween( backgroundSpriteList[i], tweenTime ,  isClear );
				}
			}
		}
	}

	/// <summary>
	/// 게임끝나면 호출.
	/// </summary>
	private void FadeTween( tk2dSprite _sprite , float tweenTime , bool isClear )
	{
		// isClear fades to transparent; otherwise it fades back to opaque white. The tween drives
		// the sprite's color through the getter and setter.
		DOTween.To(() => _sprite.color, x => _sprite.color = x, isClear ? Color.clear : Color.white , tweenTime);
	}

}
