/*
 * Shows a paged tutorial: each step number from 1 up to the largest step in TutorialContainer's
 * list shows that step's image and localized text, and going past the last step or pressing Escape
 * loads the scene stored as afterTutorialScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialScene : MonoBehaviour {
    public UITexture descTexture;
    public UILabel  descriptionLabel;
    public UILabel  stepLabel;

    public List<Texture2D> _descTextureList = new List<Texture2D>();

    private Transform _descTextureTransform;
    private List<TutorialElement> _dataList = new List<TutorialElement>();
    /// <summary>
    /// Steps are numbered from 1; _maxStep stays 1 when the data has no larger step.
    /// </summary>
    private int     _step       = 1;
    private int     _maxStep    = 1;
    private TutorialElement _element;

    private void Start()
    {
        _dataList = TutorialContainer.Instance.GetList();
        foreach( TutorialElement element in _dataList )
        {
            if( element == null )
            {
                continue;
            }
            else if( element.step > _maxStep )
            {
                _maxStep = element.step;
            }
        }

        if( descTexture != null )
        {
            // _descTextureTransform is set only when descTexture is present, and updateUI uses it
            // only under that same check.
            _descTextureTransform = descTexture.transform;
        }

        updateUI();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) == true)
        {
            if (UILoading.IsShow() != false
                || UIMessageBox.CheckAndHide() != false
                || UIMessageBoxIconAmount.CheckAndHide() != false)
            {
                return;
            }

            // Escape acts like the skip button unless a loading screen or message box takes it.
            OnSkipButtonClick();
        }
    }

    public void SlideTouch(bool moveRightFlag)
    {
        if (moveRightFlag == true)
        {
            OnNextButtonClick();
        }
        else
        {
            OnPrevButtonClick();
        }
    }

    public void OnPrevButtonClick()
    {
        _step--;

        // Back stops at step 1, while next past _maxStep leaves the tutorial.
        if( _step < 1 )
        {
            _step = 1;
        }

        updateUI();
    }

    public void OnNextButtonClick()
    {
        _step++;

        if( _step > _maxStep )
        {
            OnSkipButtonClick();
            return;
        }

        updateUI();
    }

    private void updateUI()
    {
        // The first element with this step is used; the texture and text are cleared first, so a
        // step with no element shows blank, with only the counter such as 2/5.
        _element = _dataList.Find((x) => x != null && x.step == _step);

        if (descTexture != null)
        {
            descTexture.mainTexture = null;
        }

        if (descriptionLabel != null)
        {
            descriptionLabel.text = System.String.Empty;
        }

        if (stepLabel != null)
        {
            stepLabel.text = string.Format("{0}/{1}", _step, _maxStep);
        }

        if( _element == null )
        {
            return;
        }

        // The image is shown only when imageIndex falls within _descTextureList, and it is placed
        // at imageOffsetX horizontally.
        if( descTexture != null && _descTextureList.Count > 0 && _element.imageIndex < _descTextureList.Count )
        {
            descTexture.mainTexture = _descTextureList[_element.imageIndex];
            descTexture.MakePixelPerfect();
            _descTextureTransform.localPosition = new Vector3(_element.imageOffsetX, 0, 0);
        }
        if( descriptionLabel != null )
        {
            descriptionLabel.text = Localization.Get(_element.descLocalTag);
        }
    }

    public void OnSkipButtonClick()
    {
        SceneNames afterTutorialScene = PlayerStatusManager.Instance.getValue<SceneNames>(PlayerStatusManager.PlayerStatus.afterTutorialScene);
        SceneManager.LoadScene(afterTutorialScene);
    }
}
