/*
 * Stores named motion paths as point arrays with a HOTween path type and closed and relative
 * flags, in a singleton loaded on first access. DoFind copies a stored path, optionally mirrors
 * it, and builds a DOTween local-path tween on the given transform. Callers get a tween, and the
 * stored data is never changed.
 */
using System.Xml.Serialization;
using System.IO;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

[System.Serializable]
public class HotweenPathElement : BaseContainerElement
{
    public Vector3[] path;

    public Holoville.HOTween.PathType _pathType;
    public bool _isClosed;
    public bool _isRelative;

    public void Clear()
    {
        this.name = string.Empty;
        this.path = null;
        this._pathType = Holoville.HOTween.PathType.Linear;
        this._isClosed = false;
        this._isRelative = false;
    }

    public HotweenPathElement Copy()
    {
        HotweenPathElement dest = new HotweenPathElement();
        dest.name = this.name;
        dest.path = new Vector3[this.path.Length];
        // Copies point by point so the new entry's array is independent of this one.
        for (int i = 0; i < this.path.Length; i++) dest.path[i] = this.path[i];

        dest._pathType = this._pathType;
        dest._isClosed = this._isClosed;
        dest._isRelative = this._isRelative;

        return dest;
    }
}

public class HotweenPathContainer : BaseContainer<HotweenPathElement>
{
    private static HotweenPathContainer instance;
    private static string localPath = Application.dataPath + "/AssetDatas/Xmls/Managed/";
    private static string fileName = "HotweenPathData.xml";
    private static string AssetBundleName = "HotweenPathData";
    private static string applicationPath = @"Xmls/HotweenPathData";

    public static HotweenPathContainer Instance
    {
        get
        {
            if (null == instance)
            {
                instance = ScriptableObject.CreateInstance("HotweenPathContainer") as HotweenPathContainer;
                instance.Load();

            }
            return instance;
        }
    }

    public override void Save()
    {
        string savePath = Path.Combine(localPath, fileName);
        SaveData(savePath);
    }

    public override void Load()
    {
        LoadData(AssetBundleName, true);
    }

    public bool ContainsPath(string key)
    {
        return Elements.ContainsKey(key);
    }

    public TweenerCore<Vector3, DG.Tweening.Plugins.Core.PathCore.Path, PathOptions> DoFind(Transform _targetTransform ,float applyTime, string key, bool flip, bool reverse)
    {
        if (string.IsNullOrEmpty(key)) return null;

        HotweenPathElement el = null;
        if (Elements.TryGetValue(key, out el))
        {
            // Working on a copy keeps the mirroring from altering the stored path.
            Vector3[] data = new Vector3[el.path.Length];

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = el.path[i];
                // flip negates x, and reverse negates both x and y. With both set, x is negated
                // twice, so point (2, 3) becomes (2, -3).
                if (flip)
                    data[i].x *= -1;
                if (reverse)
                {
                    data[i].x *= -1;
                    data[i].y *= -1;
                }
            }

            // A Linear HOTween type maps to DOTween Linear, and every other type maps to
            // CatmullRom. The closed and relative flags carry over, and no axis is constrained.
            return _targetTransform.DOLocalPath(data, applyTime, el._pathType == Holoville.HOTween.PathType.Linear ? DG.Tweening.PathType.Linear : DG.Tweening.PathType.CatmullRom, PathMode.Ignore).SetOptions(el._isClosed, AxisConstraint.None, AxisConstraint.None).SetRelative(el._isRelative);
        }
        // An unknown key returns null, as does a null or empty key above.
        return null;
    }
}
