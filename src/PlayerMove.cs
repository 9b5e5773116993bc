/*
 * Moves the player by drag deltas inside a play-area rectangle and switches bone animations by
 * horizontal direction. ProcOnEnable builds the rectangle and registers moveProc for the left
 * button. moveProc rejects moves that would leave the rectangle, then translates and sets
 * _MoveState. The _MoveState setter and completeAnimation accept a new state only after the
 * running clip ends, except for a direct switch between MoveL and MoveR. setDisablement lets a
 * character manager detach and reattach moveProc.
 */
using UnityEngine;
using System;
using System.Collections;
using SmoothMoves;

public class PlayerMove : TouchLogic
{
    private enum moveAnimationState
    {
        MoveL,Left_To_Idle,Idle,Right_To_Idle,MoveR,Middle,
        Max
    }


    Rect gameView;

    public bool doNotTouch;
    public BoneAnimation boneAnimation;
    public bool usingMoveAnimation;
    public float moveWeight = 1.0f;

    private Vector2 boxColliderSize = Vector2.zero;
    private moveAnimationState _moveState = moveAnimationState.Idle;
    private moveAnimationState _prevState = moveAnimationState.Idle;
    private AnimationStateSM anim;
    private bool animationComplete = true;

    #region Properties

    private moveAnimationState _MoveState
    {
        get
        {
            return _moveState;
        }

        set
        {
            // A direct reversal between MoveL and MoveR always passes. Any other change is ignored
            // if it repeats the current state or a clip is still playing.
            if( (_moveState==moveAnimationState.MoveR && value== moveAnimationState.MoveL) ||
                    (_moveState == moveAnimationState.MoveL && value == moveAnimationState.MoveR) ){

            }
            else if(value==_moveState || animationComplete==false) {
                return;
            }

            _prevState = _moveState;
            _moveState = value;
            if (usingMoveAnimation)
            {
                changeMoveAnimation(_prevState, _moveState);
            }

           
        }
    }


    #endregion

    void changeMoveAnimation(moveAnimationState prev,moveAnimationState current)
    {
        if (null == boneAnimation){ return; }

        /// idle
        if (current == moveAnimationState.Idle )
        {
            // Going back to idle from a move plays that move clip backwards from its last frame.
            // The state stays Middle until completeAnimation ends the clip and sets Idle.
            if (prev == moveAnimationState.MoveL || prev == moveAnimationState.MoveR)
            {
                anim = boneAnimation[prev.ToString()];
                anim.speed = anim.speed > 0.0f ? -anim.speed : anim.speed;
                anim.frame = anim.totalFrames;
                // This assigns the field rather than the property, so the setter's gating and
                // changeMoveAnimation do not run again here.
                _moveState = moveAnimationState.Middle;
                animationComplete = false;
                boneAnimation.Play(prev.ToString());
                StartCoroutine("completeAnimation", anim);
            }
            else
            {
                boneAnimation.Play(current.ToString());
            }
            
        }

        if(current == moveAnimationState.MoveL || current == moveAnimationState.MoveR)
        {
            if (prev == moveAnimationState.MoveL || prev == moveAnimationState.MoveR)
            {
                // Drops the pending completion of the clip being replaced, so its timer cannot
                // mark the new clip complete early.
                StopCoroutine("completeAnimation");
            }

            anim = boneAnimation[current.ToString()];
            // Forces a positive speed, which undoes the negation applied when a clip was reversed
            // toward idle.
            anim.speed = anim.speed > 0.0f ? anim.speed : -anim.speed;
            anim.frame = 0.0f;
            animationComplete = false;
            boneAnimation.Play(current.ToString());
            StartCoroutine("completeAnimation", anim);
        }

    }

    /// <summary>
    /// Marks the clip complete once its length in seconds has passed. A Middle state, or a released
    /// touch, then goes through the setter to Idle. From Middle this plays the Idle clip directly;
    /// from a move state it plays the reverse clip.
    /// </summary>
    IEnumerator completeAnimation(AnimationStateSM anim)
    {
        yield return new WaitForSeconds(anim.length);
        animationComplete = true;

        if (_MoveState == moveAnimationState.Middle || touchOut)
        {
            _MoveState = moveAnimationState.Idle;
        }

    }


    void getAnimationInfo()
    {
        if (null == boneAnimation) { return; }

        
    }

    public Rect getCameraView()
    {
        tk2dCamera tkCamera = Camera.main.GetComponent<tk2dCamera>();

        Rect gameView = new Rect();
        gameView = tkCamera.ScreenExtents;
        // Adding the camera position places the extents where the camera currently is.
        gameView.x += tkCamera.transform.position.x;
        gameView.y += tkCamera.transform.position.y;


        return gameView;
    }

    public void getBoxColliderSize()
    {
        BoxCollider2D boxCollider = this.gameObject.GetComponent<BoxCollider2D>();
        if (boxCollider != null)
        {
            boxColliderSize = boxCollider.size;
        }
    }

    protected override void ProcOnEnable()
    {
        if ((int)SceneManager.getMode() == (int)GameMode.pve)
        {
            gameView = getCameraView();
        }
        else
        {
            // Outside pve, a fixed 32 by 23 area centred at (0, 1) is used, so x = -16 and y = 1 -
            // 11.5 = -10.5.
            gameView = new Rect();
            gameView.width = 32.0f;
            gameView.height = 23.0f;
            gameView.x += -(gameView.width / 2);
            gameView.y += 1 - (gameView.height / 2);
        }
        getBoxColliderSize();
        // Shrinks the area by half the collider size on each side, so the collider stays inside. A
        // 2 by 2 box gives x -15, y -9.5, width 30 and height 21. With no BoxCollider2D the size
        // stays zero and the area is unchanged.
        gameView.x += (boxColliderSize.x / 2);
        gameView.y += (boxColliderSize.y / 2);
        gameView.width -= boxColliderSize.x;
        gameView.height -= boxColliderSize.y;

        if (UseTouch == false)
        {
            int buttonNumber = (int)MouseButton.Left;

            usingMouseButtons[buttonNumber] = true;
            moveActions[buttonNumber] = new Action<Vector2>(moveProc);
        }
        else
        {
            // Touch input is limited to one finger.
            restrictionFingerCount = 1;
            usingMouseButtons[(int)MouseButton.Left] = true;
            moveActions[(int)MouseButton.Left] = new Action<Vector2>(moveProc);
        }
    }

    protected override void Update()
    {
        base.Update();
    }
	
	public void setDisablement( CharacterManagerBase characterMgr)
    {
        characterMgr.disablementStart += procDisablementStart;
        characterMgr.disablementEnd += procDisablementEnd;
    }

    void procDisablementStart()
    {
        moveActions[(int)MouseButton.Left] = null;
    }

    void procDisablementEnd()
    {
        moveActions[(int)MouseButton.Left] = new Action<Vector2>(moveProc);
    }

    void moveProc(Vector2 movePos)
    {
        if(doNotTouch) { return; }
        movePos *= moveWeight;
        Vector2 nextPos = transform.position;
        nextPos += movePos;
       

        // A move that would leave gameView is dropped whole rather than clamped, so a fast drag
        // near an edge can stop short of it.
        if(gameView.Contains(nextPos) == false)
        {
            return;
        }
        
        transform.Translate(movePos);

      
         // if we are moving → we have x axis the value
        float moveX = movePos.x;


        // Any nonzero x picks MoveL or MoveR by its sign. A purely vertical move requests Idle.
        if (_MoveState == moveAnimationState.Idle && Mathf.Abs(moveX) <= 0.0f)
        {
            _MoveState = moveAnimationState.Idle;
        }
        else if (Mathf.Abs(moveX) > 0.0f)
        {
            _MoveState =( moveX < 0.0f ) ? moveAnimationState.MoveL : moveAnimationState.MoveR;
        }
        else
        {
            _MoveState = moveAnimationState.Idle;
        }

 

    }



}
