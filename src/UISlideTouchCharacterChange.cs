/*
 * Turns a horizontal drag into at most one character list step per press. The first drag delta
 * that moves farther than minDirChangeDist sets the direction and calls Apply. Apply sets
 * applyFlag, which blocks further steps until OnPress reports release. Dragging left passes true
 * and dragging right passes false.
 */
using UnityEngine;

public class UISlideTouchCharacterChange : MonoBehaviour
{
    public enum Direction { none, left, right, up, down }
    public Direction currentDirection = Direction.none;

    public float minDirChangeDist = 1f;

    private bool applyFlag = false;

    void OnDrag(Vector2 delta)
    {
        // A delta of exactly 0 counts as right.
        Direction newDirection = (delta.x < 0f) ? Direction.left : Direction.right;

        if ((currentDirection != newDirection) && (Mathf.Abs(delta.x) > minDirChangeDist) && !applyFlag) {
            currentDirection = newDirection;
            if (!applyFlag) {
                Apply(currentDirection == Direction.right ? false : true);
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (!isPressed) {
            // Release resets both fields, so the next press can step again.
            currentDirection = Direction.none;
            applyFlag = false;
        }
    }

    void Apply(bool moveRightFlag)
    {
        applyFlag = true;

        UICharacterListManager.Instance.ChangeSelectedItemIndexBySlideTouch(moveRightFlag);
    }
}
