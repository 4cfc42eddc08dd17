/*
 * Turns input into static position events each frame. On Android and iPhone, the first touch
 * drives TouchBegan, TouchMoved and TouchEnded, and a second touch drives the MultiTouch events.
 * On other platforms, the left mouse button stands in for the first touch. When the static
 * isTouchEnabled flag is false, nothing is dispatched. Positions are screen coordinates with z set
 * to 0, and destroying the controller clears every subscriber.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
	public delegate void TapAction(Vector3 touch);
	public static event TapAction TouchBegan, TouchMoved, TouchEnded;
	public static event TapAction MultiTouchBegan, MultiTouchMoved, MultiTouchEnded;
	public static bool isTouchEnabled = true;
	
	bool touchMoved;
	
	void Start()
	{
		// The static flag is set back to true here, whatever value it held before.
		isTouchEnabled = true;
		touchMoved = false;
	}
	
	void Update () 
	{
		if(!isTouchEnabled) return;
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(Input.touchCount >= 1)
			{
				Touch t = Input.GetTouch(0);
				Vector3 pos = t.position;
				pos.z = 0;
				
				// Only the Began, Moved and Ended phases are forwarded; Stationary and Canceled
				// raise nothing.
				switch(t.phase)
				{
				case TouchPhase.Began:
					if(TouchBegan != null)
						TouchBegan(pos);
					break;
				case TouchPhase.Moved:
					if(TouchMoved != null)
						TouchMoved(pos);
					break;
				case TouchPhase.Ended:
					if(TouchEnded != null)
						TouchEnded(pos);
					break;
				}
			}
			if(Input.touchCount >= 2)
			{
				Touch t = Input.GetTouch(1);
				Vector3 pos = t.position;
				pos.z = 0;
				
				switch(t.phase)
				{
				case TouchPhase.Began:
					if(MultiTouchBegan != null)
						MultiTouchBegan(pos);
					break;
				case TouchPhase.Moved:
					if(MultiTouchMoved != null)
						MultiTouchMoved(pos);
					break;
				case TouchPhase.Ended:
					if(MultiTouchEnded != null)
						MultiTouchEnded(pos);
					break;
				}
			}
		}
		else {
			Vector3 pos = Input.mousePosition;
			pos.z = 0;
			if(Input.GetMouseButtonDown(0))
			{
				// touchMoved marks the button as held. While it is set, TouchMoved fires every
				// frame with the mouse position, including on the press frame and whether or not
				// the mouse moved.
				touchMoved = true;
				if(TouchBegan != null)
					TouchBegan	(pos);
			}
			else if(Input.GetMouseButtonUp(0)){
				touchMoved = false;
				if(TouchEnded != null)
					TouchEnded	(pos);
			}
			if(touchMoved && TouchMoved != null)
				TouchMoved (pos);
		}
	}
	
	void OnDestroy()
	{
		MultiTouchEnded = null;
		MultiTouchMoved = null;
		MultiTouchBegan = null;
		TouchEnded = null;
		TouchMoved = null;
		TouchBegan = null;
		
		Destroy(this.gameObject);
	}
}
