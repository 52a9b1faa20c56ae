/*
 * Detects clicks and double clicks on this UI element from raw mouse and touch input. Each frame
 * it is in one of two states: waiting for a press that lands on the rect, or waiting for that
 * press to be released. A release over the rect counts a click. A second click counts as a double
 * click, while a lone click is reported only after doubleClickInterval has passed.
 */
using System;
using RalvoRo;
using RalvoRo.LabFramework;
using UnityEngine;

public class ClickEventListener : MonoBehaviour
{
	public Camera uiCamera;
	public float doubleClickInterval = 0.3f;
	private Action<GameObject> mClickedHandler = null;
	private Action<GameObject> mDoubleClickedHandler = null;
	private bool mIsPressed = false;

	/// <summary>
	/// Clicks counted since the last report; _time holds seconds since the latest of them.
	/// </summary>
	private int _clickCount;
	private float _time = 0;
	/// <summary>
	/// The finger that started the press, so only its release ends it; set to -1 once released.
	/// </summary>
	private int _fingerId;
	private RectTransform _rectTransform;
	public static ClickEventListener Get(GameObject obj)
	{
		ClickEventListener listener = obj.GetComponent<ClickEventListener>();
		if (listener == null)
		{
			listener = obj.AddComponent<ClickEventListener>();

			// The UI camera is set only when the component is added here; an existing listener
			// keeps its own camera.
			listener.uiCamera = Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.UICamera).CameraObject;
		}
		
		return listener;
	}

    public bool IsPressd
    {
        get
        {
            return mIsPressed;
        }
    }

	void Start()
	{
		_rectTransform = transform as RectTransform;
	}

	void Update()
	{
		if (!mIsPressed)
		{
			bool isDown = false;
			Vector2 upPos = Vector2.zero;

			//如果没有UI是按下状态
			//PC平台的点击事件
			if (Input.GetMouseButtonDown(0))
			{
				upPos = Input.mousePosition;
				isDown = true;
			}
			//移动平台的点击事件
			if (Input.touchCount > 0)
			{
				Touch firstTouch = Input.GetTouch(0);
				// A finger moving onto the element also counts as a press. When mouse and touch
				// both report, the touch position wins because it is read last.
				if (firstTouch.phase == TouchPhase.Began || firstTouch.phase == TouchPhase.Moved)
				{
					upPos = firstTouch.position;
					_fingerId = firstTouch.fingerId;
					isDown = true;
				}
			}

			if (isDown)
			{
				if(U3DUtil.IsPointerOnUI(upPos, _rectTransform, uiCamera))
				{
					mIsPressed = true;
				}
			}
		}
		else
		{
			if (mIsPressed)
			{
				bool isUp = false;

				Vector2 upPos = Vector2.zero;
				//PC端
				if (Input.GetMouseButtonUp(0))
				{
					upPos = Input.mousePosition;
					isUp = true;
				}

				//Android端
				if (Input.touchCount > 0)
				{
					for (int i = 0; i < Input.touchCount; i++)
					{
						Touch touch = Input.GetTouch(i);
						
						if (_fingerId == touch.fingerId)
						{
							if(touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
							{
								upPos = touch.position;
								isUp = true;
								_fingerId = -1;
							}

							// Stops at the tracked finger whether or not it lifted this frame.
							break;
						}
					}
				}

				if (isUp)
				{
					if (U3DUtil.IsPointerOnUI(upPos, _rectTransform, uiCamera))
					{
						_clickCount++;
						// Each click restarts the interval timer.
						_time = 0;
					}
					// A release anywhere ends the press, but only a release over the rect counts
					// as a click.
					mIsPressed = false;
				}
			}
		}
		
		// 双击判断
		if (_clickCount > 0)
		{
			// With doubleClickInterval 0.3, a second click 0.2 s after the first arrives here as 2
			// and fires only the double-click handler; if 0.3 s pass first, the single-click
			// handler fires and the count resets.
			if (_clickCount == 2)
			{
				if (mDoubleClickedHandler != null) mDoubleClickedHandler(gameObject);
				_clickCount = 0;
				return;
			}
			else if (_clickCount == 1)
			{
				// The single click waits for the interval, counted frame by frame.
				_time += Time.deltaTime;
	            if (_time >= doubleClickInterval)
				{
	                if (mClickedHandler != null) mClickedHandler(gameObject);
					_clickCount = 0;
				}
			}
		}
	}

	/// <summary>
	/// Replaces any earlier handler; with null, clicks are still counted but not reported.
	/// </summary>
	public void SetClickEventHandler(Action<GameObject> handler)
	{
		mClickedHandler = handler;
	}
	
	public void SetDoubleClickEventHandler(Action<GameObject> handler)
	{
		mDoubleClickedHandler = handler;
	}
}
