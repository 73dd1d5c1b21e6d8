/*
 * Works as an on-screen joystick for touch input. Pointer down and drag map the touch into the
 * background image as a vector no longer than 1, ease the stored input toward it with SmoothDamp,
 * and move the knob image to match. Pointer up sets both back to zero. Horizontal and Vertical
 * return the current vector's axes, and with Interactible false all three pointer handlers ignore
 * input.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ThirdPersonMobileControl : MonoBehaviourHelper, IDragHandler, IPointerUpHandler, IPointerDownHandler
{
	Image bgImg;
	Image joystickImg;
	Vector3 inputVector;
	Vector3 Velocity;
	Vector3 originalJoystickPos;
	public bool LockX;
	public bool LockY;
	bool touched = false;
	public bool Interactible=true;

	void Start()
	{
		// The stick's background is on this object, its knob is the first child.
		bgImg = GetComponent<Image>();
		joystickImg = transform.GetChild(0).GetComponent<Image>();
	}
	
	public virtual void OnDrag(PointerEventData ped)
	{
		if(!Interactible)
		{
			return;
		}
		Vector2 pos = Vector2.zero; 
		
		if(RectTransformUtility.ScreenPointToLocalPointInRectangle( 
			bgImg.rectTransform, 
			ped.position, 
			ped.pressEventCamera, 
			out pos))
		{
			// The touch becomes a fraction of the background size, then is mapped to -1..1 for a
			// pivot of 0 or 1. For example, with pivot x 0, width 200 and local x 150: 0.75*2-1 =
			// 0.5.
			pos.x = (pos.x/bgImg.rectTransform.sizeDelta.x);
			pos.y = (pos.y/bgImg.rectTransform.sizeDelta.y);

			float x = (bgImg.rectTransform.pivot.x == 1) ? pos.x * 2 + 1 : pos.x * 2 - 1;
			float y = (bgImg.rectTransform.pivot.y == 1) ? pos.y * 2 + 1 : pos.y * 2 - 1;

			Vector3 preVector = new Vector3(x,y,0);
			preVector = (preVector.magnitude)>1f?preVector.normalized:preVector;
			inputVector = Vector3.SmoothDamp(inputVector, preVector, ref Velocity, 3f * Time.deltaTime);
			joystickImg.rectTransform.anchoredPosition =
				new Vector3(
					LockX ? originalJoystickPos.x : inputVector.x * (bgImg.rectTransform.sizeDelta.x/2),
					LockY ? originalJoystickPos.y : inputVector.y * (bgImg.rectTransform.sizeDelta.y/2),
					originalJoystickPos.z
				);
		} 
	}

	public virtual void OnPointerDown(PointerEventData ped)
	{
		if(!Interactible)
		{
			return;
		}
		OnDrag(ped);
	}

	public void ResetMovement()
	{
		inputVector = Vector3.zero;
	}

	public virtual void OnPointerUp(PointerEventData ped)
	{
		if(!Interactible)
		{
			return;
		}
		inputVector = Vector3.zero;
		joystickImg.rectTransform.anchoredPosition = Vector3.zero;
	}

	public float Horizontal()
	{
		return inputVector.x;
	}
	
	public float Vertical()
	{
		return inputVector.y;
	}

	public bool GetInteract()
	{
		// Returns the flag and clears it, so each true value is read only once.
		bool prevTouch = touched;
		touched = false;
		return prevTouch;
	}
}
