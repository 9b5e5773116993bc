/*
 * Pools score popups as children of this object. PopItem takes a recycled item or instantiates the
 * prefab, turns a world position into a pixel offset from the camera position captured in Awake,
 * and shows the item. Items call Recycle on themselves when their animation ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGameScorePool : MonoBehaviour {

    public GameObject scoreItemPrefab;

    private List<UIGameScoreItem> scoreItemList;
    private Vector3 cameraPos;
    private float _pixelsPerMeter = 1f;

    private void Awake()
    {
        if (null == scoreItemList)
            scoreItemList = new List<UIGameScoreItem>();

        // Camera.main must exist. Pixels per meter is read only for a tk2d camera in
        // PixelsPerMeter mode; otherwise it stays 1.
        tk2dCamera camera = Camera.main.GetComponent<tk2dCamera>();

        if (null != camera)
        {
            cameraPos = camera.transform.position;

            if (tk2dCameraSettings.OrthographicType.PixelsPerMeter ==
                camera.SettingsRoot.CameraSettings.orthographicType)
            {
                _pixelsPerMeter = camera.SettingsRoot.CameraSettings.orthographicPixelsPerMeter;
            }
        }
    }

    private UIGameScoreItem Spawn()
    {
        UIGameScoreItem scoreItem = null;

        if (scoreItemList.Count > 0)
        {
            // Null entries are skipped; if only nulls remain, a new prefab instance is made below.
            while (null == scoreItem && scoreItemList.Count > 0)
            {
                scoreItem = scoreItemList[0];
                scoreItemList.RemoveAt(0);
            }

            if (null != scoreItem)
            {
                NGUITools.SetActive(scoreItem.gameObject, true);
                return scoreItem;
            }
        }

        var go = NGUITools.AddChild(this.gameObject, scoreItemPrefab);
        return go.GetComponent<UIGameScoreItem>();
    }

    public void Recycle(UIGameScoreItem scoreItem)
    {
        scoreItemList.Add(scoreItem);
        NGUITools.SetActive(scoreItem.gameObject, false);
    }

    public void PopItem(Vector3 position, float score)
    {
        UIGameScoreItem scoreItem = Spawn();
        // For position (3,2,5), camera (1,1,-10) and 100 pixels per meter, the result is
        // (200,100,1500); z is then set to 0. The camera position is the one captured in Awake.
        position = (position - cameraPos)*_pixelsPerMeter;

        position.z = 0f;
        scoreItem.Show(this, score, position);
    }
}
