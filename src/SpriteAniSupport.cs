/*
 * Drives one pooled tk2d sprite so it can play an animation clip or show a static sprite, fade out
 * if asked, and then hand itself back to the pool. OnEnable caches the components only on the
 * first enable and points animation completion at Recycle by default. Clear resets the completion
 * callback, scale, colour, sorting order, running tweens and renderer state, so the next Load
 * starts from the cached defaults. A static sprite has no completion event, so a polling coroutine
 * recycles it once it falls below the view.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Collections;

public class SpriteAniSupport : RecycleObject
{
    private tk2dSpriteAnimator _animator;
    private tk2dSprite _sprite;
    private Transform _trans;

    private Vector3 originScale;

    private bool _animationEndActionModify = false;

    private tk2dSpriteAnimationClip _currentClip;

    protected override void OnEnable()
    {
        // The isInit guard means the caching and the default callback survive reuse from the pool
        // and are not assigned again.
        if (isInit == false)
        {
            this.isInit = true;

            this._animator = this.GetComponent<tk2dSpriteAnimator>();

            if (this._animator)
                this._animator.AnimationCompleted = AnimationEndDestroy;

            this._sprite = this.GetComponent<tk2dSprite>();

            // The scale is recorded at the first enable so Clear can undo any later setScale.
            this.originScale = this._sprite.scale;

            this._trans = this.GetComponent<Transform>();
        }
    }

    public override void Clear()
    {
        // The default callback is restored only when setAnimationEndAction has swapped it, so the
        // next use recycles again instead of only deactivating.
        if (this._animationEndActionModify == true)
        {
            this._animationEndActionModify = false;
            this._animator.AnimationCompleted = AnimationEndDestroy;
        }

        if (this._animator)
            this._animator.Stop();

        if (this._sprite != null)
        {
            this._sprite.scale = this.originScale;
            this._sprite.color = Color.white;
            this._sprite.renderer.sortingOrder = 0;
            // Killing the tweens stops a fade left over from the last use; otherwise its
            // OnComplete would recycle the reused object.
            if (DOTween.IsTweening(this._sprite) == true)
                DOTween.Kill(this._sprite);
        }

        if (this.renderer.enabled == false)
            this.renderer.enabled = true;

        this._currentClip = null;
    }

    public void DefaultPlay()
    {
        if (_animator != null)
            _animator.Play();
    }

    public void setSorting(int sortingOrder)
    {
        if (this._sprite != null)
            this._sprite.renderer.sortingOrder = sortingOrder;
    }

    public void setAnimationEndAction()
    {
        if (this._animator == null)
            return;

        this._animationEndActionModify = true;
        this._animator.AnimationCompleted = AnimationEndActiveFalse;
    }

    public void setAnimationTriggerEvent(Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip, int> _eventActionFuc)
    {
        if (this._animator != null)
        {
            this._animator.AnimationEventTriggered = _eventActionFuc;
        }
    }

    public void Load(string _name, gameSortingLayers _layer, bool isAnimation = true)
    {
        if (this._sprite != null)
            this._sprite.renderer.sortingLayerName = _layer.ToString();

        if (isAnimation == true)
            PlayAnimation(_name);
        else
            ChangeSprite(_name);
    }

    public void Load(tk2dSpriteAnimationClip _clip, gameSortingLayers _layer)
    {
        if (this._sprite != null)
            this._sprite.renderer.sortingLayerName = _layer.ToString();

        PlayAnimation(_clip);
    }

    public void delayLoad(float delay, tk2dSpriteAnimationClip _clip, gameSortingLayers _layer)
    {
        // The sprite stays invisible until delayLoadProc sets it back to white after delay
        // seconds.
        this._sprite.color = Color.clear;

        if (this._sprite != null)
            this._sprite.renderer.sortingLayerName = c_gameSortingLayers.convertString(_layer);

        this._currentClip = _clip;

        Invoke("delayLoadProc", delay);
    }

    private void delayLoadProc()
    {
        this._sprite.color = Color.white;

        if (this._currentClip != null)
        {
            this._sprite.color = Color.white;
            PlayAnimation(this._currentClip);
        }
    }

    private void DoAlphaTween(float delayTime, float alphaTime)
    {
        Tweener tweener = this._sprite.DOColor(Color.clear, alphaTime);
        // The delay is applied only when it is positive. For example, delayTime 0.5 and alphaTime
        // 1 make the sprite fully clear and recycled 1.5 seconds after the call.
        if (0 < delayTime)
            tweener.SetDelay(delayTime);
        tweener.OnComplete(completeDestory);
    }

    public void TimeOutLoad(string _name, float applyTime, gameSortingLayers _layer)
    {
        Load(_name, _layer, false);

        // The static sprite is recycled after applyTime seconds, or earlier if the off-view check
        // triggers first.
        Invoke("Disappear", applyTime);
    }

    public void PlayAlpha(string _name, float delayTime, float alphaTime, gameSortingLayers _layer, bool isAnimation = true)
    {
        Load(_name, _layer, isAnimation);

        DoAlphaTween(delayTime, alphaTime);
    }

    public void PlayAlpha(tk2dSpriteAnimationClip _clip, float delayTime, float alphaTime, gameSortingLayers _layer)
    {
        Load(_clip, _layer);

        DoAlphaTween(delayTime, alphaTime);
    }

    private void completeDestory()
    {
        AnimationEndDestroy(null, null);
    }

    private void PlayAnimation(string _clipName)
    {
        tk2dSpriteAnimationClip _clip = this._animator.GetClipByName(_clipName);

        // If the clip is not found, an error naming the prefab, the library and the clip is
        // logged, and the animator keeps whatever it was doing.
        if (_clip == null)
        {
            System.Text.StringBuilder _errStr = new System.Text.StringBuilder();
            _errStr.AppendFormat("Prefab({0}), Anim Lib({1}), Call Clip({2}) not Find", this.name, this._animator.Library.name, _clipName);
            Debug.LogError(_errStr.ToString());
            return;
        }

        this._animator.Play(_clip);
    }

    private void PlayAnimation(tk2dSpriteAnimationClip _clip)
    {
        this._animator.Play(_clip);
    }

    private void ChangeSprite(string _spriteName)
    {
        if (this._sprite == null)
            this._sprite = this.GetComponent<tk2dSprite>();

        this._sprite.SetSprite(_spriteName);
        StartCoroutine("checkOutOfGameView");
    }

    private IEnumerator checkOutOfGameView()
    {
        while (true)
        {
            // The check runs once per second and ends only when the world y drops below -30.
            yield return new WaitForSeconds(1f);
            if (this._trans.position.y < -30f)
                break;
        }

        this.AnimationEndDestroy(null, null);
    }

    /// <summary>
    /// The parameters match the tk2d AnimationCompleted delegate so this method can be assigned to
    /// it directly; they are not read.
    /// </summary>
    public void AnimationEndDestroy(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        this.Recycle();
    }

    public void AnimationEndActiveFalse(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        // Used when setAnimationEndAction is active: the object is deactivated but not returned to
        // the pool.
        gameObject.SetActive(false);
    }

    public void setScale(float _scale)
    {
        if (this._sprite != null)
            this._sprite.scale = new Vector3(_scale, _scale, 1f);
    }

    public void setScale(Vector3 _scale)
    {
        if (this._sprite != null)
            this._sprite.scale = _scale;
    }

    public void setAlpha(float _alpha)
    {
        if (this._sprite != null)
        {
            Color _col = this._sprite.color;
            _col.a = _alpha;
            this._sprite.color = _col;
        }
    }

    public void vFlip()
    {
        if (this._sprite != null)
            this._sprite.FlipY = true;
    }

    public void hFlip()
    {
        if (this._sprite != null)
            this._sprite.FlipX = true;
    }

    public void Disappear()
    {
        this.Recycle();
    }
}
