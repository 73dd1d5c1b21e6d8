using UnityEngine;

public class TiltCam : MonoBehaviour {

	// Use this for initialization
	void Start () {
		cam = GetComponent<Camera>();
		// Captured once, so a later resolution change is not reflected.
		centerScreen= new Vector2(Screen.width*0.5f,Screen.height*0.5f);
		originalEulerCamRotation=cam.transform.eulerAngles;
		currentEulerCamRotation=originalEulerCamRotation;
	}
	
	// Update is called once per frame
	void Update () {
		// With the mouse at the left edge this gives 1, a tilt of one degree.
		float xOffset=(centerScreen.x-Input.mousePosition.x)/centerScreen.x;
		Vector3 newRot=originalEulerCamRotation+new Vector3(0f,xOffset*-1.0f,0f);
		// The target is relative to the start rotation, so yaw does not accumulate. The angles are
		// smoothed as kept here, not as read back from the transform, which wraps them to 0-360.
		currentEulerCamRotation=Vector3.SmoothDamp(currentEulerCamRotation,newRot,ref v,0.1f);
		cam.transform.eulerAngles=currentEulerCamRotation;
	}
	private Vector2 centerScreen;
	private Vector3 v=Vector3.zero;
	private Vector3 originalEulerCamRotation;
	private Vector3 currentEulerCamRotation;
	private Camera cam;
}
