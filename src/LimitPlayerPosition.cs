/*
 * Each frame, if the player character is outside the x range (XLimit.x to XLimit.y) or the z range
 * (ZLimit.x to ZLimit.y), it eases the character toward the nearest in-bounds point.
 */
using UnityEngine;

public class LimitPlayerPosition : MonoBehaviourHelper
{
	public Vector2 XLimit;
	public Vector2 ZLimit;

	Vector3 TargetPos;

	Vector3 VelRef = Vector3.zero;
	
	void Start () 
	{
	}
	
	void Update ()
	{
		TargetPos = GlobalGameCharacter.transform.position;

		bool ValueChanged = false;

		if(TargetPos.x < XLimit.x)
		{
			ValueChanged = true;

			TargetPos.x = XLimit.x;
		}	
		if(TargetPos.x > XLimit.y)
		{
			ValueChanged = true;

			TargetPos.x = XLimit.y;
		}	
		if(TargetPos.z < ZLimit.x)
		{
			ValueChanged = true;

			TargetPos.z = ZLimit.x;
		}	
		if(TargetPos.z > ZLimit.y)
		{
			ValueChanged = true;
			
			TargetPos.z = ZLimit.y;
		}	

		if(ValueChanged)
		{
			// VelRef carries the damping velocity across frames. The 5 s smooth time makes the
			// pull gentle rather than a hard clamp.
			GlobalGameCharacter.transform.position = Vector3.SmoothDamp(GlobalGameCharacter.transform.position,TargetPos,ref VelRef,5f);
		}
	}
}
