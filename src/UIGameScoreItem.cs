/*
 * Shows one floating "+score" label at a given local position, plays its Animation, and hands
 * itself back to the pool that showed it once the animation stops.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class UIGameScoreItem : MonoBehaviour
{
    private Transform _transform;
    public UILabel gameScoreLabel;
    public Animation _animation;

    private UIGameScorePool _manager;
    private StringBuilder sb;

    public void Awake()
    {
        _transform = transform;
        sb         = new StringBuilder();
    }

    public void Show(UIGameScorePool manager, float score, Vector3 cameraPos)
    {
        _manager = manager;
        _transform.localPosition = cameraPos;
        sb.Length = 0;
        // The score is floored, then formatted with group separators: 1234.7 becomes "+1,234" when
        // the culture uses commas.
        sb.AppendFormat("+{0:#,0}", Mathf.FloorToInt(score));
        gameScoreLabel.text = sb.ToString();

        StartCoroutine("doShow");
    }

    private IEnumerator doShow()
    {
        _animation.Play();
        while (_animation.isPlaying)
        {
            yield return null;
        }

        // The item returns to the manager passed to the latest Show, which deactivates it for
        // reuse.
        _manager.Recycle(this);
    }
}
