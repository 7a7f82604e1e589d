using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;

public class TapButtonNew : MonoBehaviour
{
	/// <summary>
	/// Only pointer ids 0 to 2 are tracked; the button stops taking raycasts once all three are
	/// down.
	/// </summary>
	private const int ACCEPT_FINGER = 3;
	private Image _selfImage;//指自身对象
	private int _touchId = -1;//用以记录手指索引
	private int[] _touchIdArray;//用以记录touch数组
	private Action _upCB;//鬆掉時
	private Action _downCB;//按下時

	void Start()
	{
		_selfImage = this.GetComponent<Image>();//初始化
		_touchIdArray = new int[ACCEPT_FINGER];
		for(int i = 0; i < ACCEPT_FINGER; i++)
		{
			_touchIdArray[i] = -1;
		}
	}

	void Update()
	{
		for(int i = 0; i < ACCEPT_FINGER; i++)
		{
			// Slots hold -1 when free and 1 when held, so the check is "> 0".
			if(_touchIdArray[i] > 0)
			{
				// Slot i is matched to the touch whose fingerId is i; a slot with no such touch
				// counts as released.
				bool found = false;
				for(int t = 0; t < Input.touchCount; t++)//不同ID依序判断，从而达到精准检测touch状态
				{
					Touch tempTouch = Input.GetTouch(t);
					if(tempTouch.fingerId != i) continue;
					found = true;
					if((tempTouch.phase == TouchPhase.Ended || tempTouch.phase == TouchPhase.Canceled))
					{
						TapUp(i);
					}
					break;
				}
				if(!found)
				{
					TapUp(i);
				}
			}
		}
	}

	/// <summary>
	/// 设置回调
	/// </summary>
	public void SetCallback(Action upDB , Action downCB)
	{
		_upCB = upDB;
		_downCB = downCB;
	}

	/// <summary>
	/// 按下时处理事件
	/// </summary>
	public void TapDown(BaseEventData bed)
	{
		bool isAllTouch = true;
		PointerEventData eventData = bed as PointerEventData;
		_touchId = eventData.pointerId;
		// Pointer ids of 3 or more, and negative mouse ids, still fire the down callback but are
		// never tracked, so they never fire the up callback.
		if(eventData.pointerId >= 0 && eventData.pointerId < ACCEPT_FINGER)
		{
			_touchIdArray[eventData.pointerId] = 1;
		}

		for(int i = 0; i < _touchIdArray.Length; i++)
		{
			if(_touchIdArray[i] < 0)//检查是否有空栏，没有的话表示接受数量满了
			{
				isAllTouch = false;
				break;
			}
		}
		// 手指数量满载了，raycast 关闭，不能再按下这颗按钮
		if(isAllTouch)
		{
			_selfImage.raycastTarget = false;
		}
		if(_downCB != null) _downCB();//触发事件
	}

	/// <summary>
	/// 抬起时处理事件
	/// </summary>
	public void TapUp(int index)
	{
		// The up callback fires once per released slot, so each of up to three fingers gets its
		// own up call.
		if(_upCB != null) _upCB();//触发事件
		_touchIdArray[index] = -1;
		_selfImage.raycastTarget = true;
	}
}
