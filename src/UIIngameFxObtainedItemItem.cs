/*
 * One pooled icon popup. Set chooses the icon and sizes it pixel-perfect, SetDepth sets its draw
 * order, and Show plays the Animation; doCheck then hands the item back to its pool through
 * PushItem once the animation ends.
 */
using UnityEngine;
using System.Collections;

public class UIIngameFxObtainedItemItem : MonoBehaviour
{
    public UISprite obtainedItemSprite;
    private Animation _animation;

    /// <summary>
    /// Assigned by the pool when it creates the item; without it the item is never returned.
    /// </summary>
    [HideInInspector]
    public UIIngameFxObtainedItemPool pool;

    public void Show()
    {
        if( null != obtainedItemSprite )
        {
            if(null == _animation)
            {
                // The Animation is looked up once and cached for later shows.
                _animation = GetComponent<Animation>();
            }
            _animation.Play();
            StartCoroutine("doCheck");
        }
    }

    /// <summary>
    /// Stopping doCheck here means an item disabled mid-animation does not push itself back.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void SetDepth(int depth)
    {
        if (null != obtainedItemSprite)
        {
            obtainedItemSprite.depth = depth;
        }
    }

    public void Set(ImageTag imageTag)
    {
        if (null == obtainedItemSprite) return ;

        // 아이콘 이미지와 사이즈 설정
        CartonUnityHelper.ChangeIconImage(imageTag, obtainedItemSprite);
        obtainedItemSprite.MakePixelPerfect();
    }

    private IEnumerator doCheck()
    {
        // With no Animation, the item goes straight back to the pool.
        if (null == _animation)
        {
            if (null != pool)
            {
                pool.PushItem(this);
            }
            yield break;
        }

        while(true == _animation.isPlaying)
        {
            yield return null;
        }

        if (null != pool)
        {
            pool.PushItem(this);
        }
    }
}
