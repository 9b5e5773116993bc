/*
 * Pools obtained-item icons shown at the player's screen position. Awake pre-creates startCount
 * items parked off screen and caches the camera, player transform and pixels per meter. popItem
 * dequeues an item, adding a new batch when the queue is empty, and gives it a rising depth so
 * later icons draw above earlier ones. It then places the item relative to the camera and shows
 * it. Items come back through PushItem, which resets the depth counter once none are showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIIngameFxObtainedItemPool : MonoBehaviour
{
    public GameObject prefab;
    /// <summary>
    /// Size of the first batch and of every later batch.
    /// </summary>
    public int        startCount = 5;
    private Transform _cameraTransform;
    private Transform _playerTransform;
    /// <summary>
    /// Naming counter that runs across batches: the first batch is named 0 to 4, the next 5 to 9.
    /// </summary>
    private int       _last;
    /// <summary>
    /// Number of icons currently shown; while it is above zero, _showDepth keeps increasing.
    /// </summary>
    private int       _showCnt;
    private int       _showDepth;

    private Queue<UIIngameFxObtainedItemItem> _queue = new Queue<UIIngameFxObtainedItemItem>();

    private Vector3 _offLocalPos = new Vector3(1000, 0, 0);
    // 카메라의 미터당 픽셀 비율
    private float _pixelsPerMeter = 1f;

    void Awake()
    {
        // Without a prefab, no items are created and the transforms are not cached.
        if (null == prefab) return ;

        makeItem();

        checkTransforms();
    }

    private void makeItem()
    {
        for (int i = 0; i < startCount; i ++)
        {
            // 프리팹으로 오브젝트를 만든다
            GameObject item = NGUITools.AddChild(this.gameObject, prefab);
            // A failed child or missing component stops the batch early, leaving the queue partly
            // filled.
            if (null == item) return ;

            // 만들어진 오브젝트의 UIIngameFxObtainedItemItem 를 찾는다
            UIIngameFxObtainedItemItem itemComp = item.GetComponent<UIIngameFxObtainedItemItem>();
            if (null == itemComp) return ;
            // 이름도 순서대로 만든다
            item.name = _last.ToString();
            itemComp.pool = this;

            item.transform.localPosition = _offLocalPos;
            // 큐에 넣어준다
            PushItem(itemComp, true);
            // 카운트를 올린다
            _last ++;
        }
    }

    public void popItem(DropItemKind kind)
    {
        if(kind == DropItemKind.PowerUp)
        {
            // A PowerUp shows nothing once the power gauge reaches 3.
            int gameBuffPowerGage = PlayerStatusManager.Instance.getValue<int>(PlayerStatusManager.PlayerStatus.gameBuffPowerGage);
            if (gameBuffPowerGage >= 3)
            {
                return;
            }
        }
		
        if(0 >= _queue.Count)
        {
			// 큐가 비어있다면 추가로 만든다
            makeItem();
        }

        UIIngameFxObtainedItemItem selItem = _queue.Dequeue();
        selItem.SetDepth(_showDepth);
        selItem.Set(getObtainedItemImageTag(kind));
        _showDepth ++;
        _showCnt ++;

        Vector3 localPos = Vector3.zero;
        if (null != _cameraTransform && null != _playerTransform)
        {
            // 플레이어의 위치에서 카메라 위치를 뺀 후 카메라의 픽셀당 비율을 곱해 적용될 좌표를 만든다.
            localPos = (_playerTransform.position - _cameraTransform.localPosition) * _pixelsPerMeter;
        }

        // z is dropped to 0.
        selItem.transform.localPosition = new Vector3(localPos.x, localPos.y);

        selItem.Show();
    }

    public void PushItem(UIIngameFxObtainedItemItem item, bool makeItemFlag = false)
    {
        item.gameObject.transform.localPosition = _offLocalPos;
        _queue.Enqueue(item);

        if (false == makeItemFlag)
        {
            // Three icons shown at depths 0, 1 and 2 bring the depth back to 0 only after all
            // three return.
            --_showCnt;
            if (0 == _showCnt)
            {
                _showDepth = 0;
            }
        }
    }

    // 카메라와 플레이어의 트랜스폼을 찾아두는 함수
    void checkTransforms()
    {
        // Camera.main must exist; pixels per meter is taken only in PixelsPerMeter mode, otherwise
        // it stays 1.
        tk2dCamera camera = Camera.main.GetComponent<tk2dCamera>();
        if (null != camera)
        {
            _cameraTransform = camera.transform;

            if (tk2dCameraSettings.OrthographicType.PixelsPerMeter ==
                camera.SettingsRoot.CameraSettings.orthographicType)
            {
                _pixelsPerMeter = camera.SettingsRoot.CameraSettings.orthographicPixelsPerMeter;
            }
        }

        // The player is looked up only once, in Awake.
        GameObject player = GameObject.FindGameObjectWithTag(c_gameTag.Player);
        if (null != player)
        {
            _playerTransform = player.transform;
        }
    }

    private ImageTag getObtainedItemImageTag(DropItemKind kind)
    {
        switch (kind)
        {
            case DropItemKind.PowerUp:
                return ImageTag.img_ingame_obtained_powerUp;

            case DropItemKind.shield:
                return ImageTag.img_ingame_obtained_shield;

            case DropItemKind.hp:
                return ImageTag.img_ingame_obtained_hp;

            case DropItemKind.atk:
                return ImageTag.img_ingame_obtained_atk;

            case DropItemKind.burst:
                return ImageTag.img_ingame_obtained_burst;

            case DropItemKind.goldBonus:
                return ImageTag.img_ingame_obtained_goldBonus;

            case DropItemKind.scoreBonus:
                return ImageTag.img_ingame_obtained_scoreBonus;
        }
        // Kinds without their own case fall back to the power-up icon.
        return ImageTag.img_ingame_obtained_powerUp;
    }
}
