using UnityEngine;
using System;

public class TouchLogic : MonoBehaviour
{
	public int restrictionFingerCount = 1;
	public bool updatePosFlag = true;
	public Action<Vector2>[] moveActions;
	
	/// <summary>
	/// Exposed to subclasses: true when no allowed finger is down, when a mouse button is released,
	/// or when the held mouse has not moved this frame.
	/// </summary>
	protected bool touchOut = false;
	bool _useTouch = false;
	public bool UseTouch
	{
		get
		{
			return _useTouch;
		}
	}
	
	public enum MouseButton
	{
		Left,
		Right,
		Middle,
		Max,
	}
	
	public bool[] usingMouseButtons;
	public bool[] keepTouchStates;

	bool init =false;
	
	protected virtual void Update()
	{
		if(!_useTouch)
		{
			simulatorTouch();
		}
		else
		{
			deviceTouch();
		}
	}
	
	Vector3[] mouseStartPos;
	Vector2[] touchStartPos;
	
	
	void initialize()
	{
		int moveCount = 0;
		if(!_useTouch)
		{
			moveCount = (int)MouseButton.Max;
		}
		else
		{
			moveCount = restrictionFingerCount;
		}
		// An array that is already assigned keeps its length, but every entry is replaced with the
		// no-op, so callbacks can be invoked without null checks; real handlers must be assigned
		// after enabling.
		if(moveActions == null)
		{
			moveActions = new Action<Vector2>[moveCount];
		}
		
		for(int i=0;i<moveActions.Length;i++)
		{
			moveActions[i] = nothing;
		}
		
		touchStartPos = new Vector2[restrictionFingerCount];
		
		
		
		// These arrays start all false, so mouse input is ignored until an entry of
		// usingMouseButtons is set to true.
		usingMouseButtons = new bool[(int)MouseButton.Max];
		keepTouchStates = new bool[(int)MouseButton.Max];
		mouseStartPos = new Vector3[(int)MouseButton.Max];
		
	}
	
	void reset()
	{
		if(!_useTouch)
		{
			for(int i = 0;i<(int)MouseButton.Max;i++)
			{
				if(usingMouseButtons != null && i < usingMouseButtons.Length && !usingMouseButtons[i])
					continue;
				
				if(keepTouchStates != null && i < keepTouchStates.Length && keepTouchStates[i])
					keepTouchStates[i] = false;
			}
		}
		
		else
		{
			// Records where current touches are now, so the first move after re-enabling is
			// measured from here rather than from an old position.
			for(int i =0 ;i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				int fingerId = touch.fingerId;
				
				if(restrictionFingerCount <= fingerId)
					break;
				
				Vector2 pos = Camera.main.ScreenToWorldPoint(touch.position);
				if(touchStartPos != null && fingerId < touchStartPos.Length)
				{
					touchStartPos[fingerId] = pos;
				}
			}
			
			if(usingMouseButtons != null && 0 < usingMouseButtons.Length && !usingMouseButtons[(int)MouseButton.Left])
				return;
			
			if(keepTouchStates != null && 0 < keepTouchStates.Length && keepTouchStates[(int)MouseButton.Left])
				keepTouchStates[(int)MouseButton.Left] = false;
		}
	}
	
	void OnEnable()
	{
		if(!init)
		{
			_useTouch =true;
			init = true;
			initialize();
		}
		
		// initialize has already run here, so overrides see allocated arrays; reset runs last to
		// clear held state on every enable.
		ProcOnEnable();
		reset();
	}
	
	protected virtual void ProcOnEnable()
	{
		
	}
	
	void nothing(Vector2 pos) {}

	void simulatorTouch()
	{
		for(int i = 0;i<(int)MouseButton.Max; i++)
		{
			if(!usingMouseButtons[i])
				continue;
			
			checkKeepSimulatorTouch(i);
			
			getSimulatorPos(i);
		}
	}
	
	void checkKeepSimulatorTouch(int index)
	{
		if(Input.GetMouseButtonDown(index))
		{
			keepTouchStates[index] = true;
			mouseStartPos[index] = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			touchOut = false;
		}
		
		if(Input.GetMouseButtonUp(index))
		{
			keepTouchStates[index] = false;
			touchOut = true;
		}
	}
	
	void getSimulatorPos(int index)
	{
		if(keepTouchStates[index])
		{
			Vector3 curMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if(mouseStartPos[index] != curMousePos)
			{
				Vector3 mouseDelta = (curMousePos - mouseStartPos[index]);
				if(moveActions[index] != null && updatePosFlag)
				{
					moveActions[index](mouseDelta);
				}
				mouseStartPos[index] = curMousePos;
			}
			else
			{
				touchOut = true;
			}
		}
	}
	
	//! 모바일이 아닌 환경에서는 restrictionFingerCount는 무시되고 하나만 입력가능하다.
	
	void deviceTouch()
	{
		touchOut = true;
		for(int i =0 ;i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			int fingerId = touch.fingerId;
			
			
			// Stops at the first finger id that is not allowed, so touches after it in this frame
			// are not read.
			if(restrictionFingerCount <= fingerId)
				break;
			
			touchOut = false;
			
			Vector2 pos = Camera.main.ScreenToWorldPoint(touch.position);
			Vector3 movePos = Vector3.zero;
			
			if(touch.phase == TouchPhase.Began)
			{
				touchStartPos[fingerId] = pos;
			}
			
			else if(touch.phase == TouchPhase.Moved)
			{
				// Delta from the last recorded position, after which that position moves up; e.g.
				// a finger going from (1, 2) to (1.5, 2) sends (0.5, 0) to moveActions[fingerId].
				movePos.x = pos.x - touchStartPos[fingerId].x;
				movePos.y = pos.y - touchStartPos[fingerId].y;
				if(movePos.magnitude > 0.0f && moveActions[fingerId] != null && updatePosFlag)
				{
					moveActions[fingerId](movePos);
				}
				
				touchStartPos[fingerId] = pos;
			}
		}
		
		// With the default limit of one finger, this mouse fallback runs only while no finger is
		// down.
		if(Input.touchCount < restrictionFingerCount)
		{
			fakeDeviceTouch();
		}
	}
	
	void fakeDeviceTouch()
	{
		if(!usingMouseButtons[(int)MouseButton.Left])
			return;
		
		checkKeepSimulatorTouch((int)MouseButton.Left);
		getSimulatorPos((int)MouseButton.Left);
	}
	
	
}
