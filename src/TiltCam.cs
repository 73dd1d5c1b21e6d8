using UnityEngine;

public class TiltCam : MonoBehaviour {

	// Use this for initialization
	void Start () {
		cam = GetComponent<Camera>();
		// Captured once, so a later resolution change is not reflected.
		centerScreen= new Vector2(Screen.width*0.5f,Screen.height*0.5f);
		originalEulerCamRotation=cam.transform.eulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		// With the mouse at the left edge this gives 1 × deltaTime, about 0.017° at 60 fps.
		float xOffset=(centerScreen.x-Input.mousePosition.x)/centerScreen.x*Time.deltaTime;
		float yOffset=(centerScreen.y-Input.mousePosition.y)/centerScreen.y*Time.deltaTime;
		Vector3 newRot=originalEulerCamRotation+new Vector3(0f,xOffset*-1.0f,0f);
		// The target is relative to the start rotation, so yaw does not accumulate.
		cam.transform.eulerAngles=Vector3.SmoothDamp(cam.transform.eulerAngles,newRot,ref v,0.1f);
	}
	private Vector2 centerScreen;
	private Vector3 v=Vector3.zero;
	private Vector3 originalEulerCamRotation;
	private Camera cam;
}
