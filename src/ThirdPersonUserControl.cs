using UnityEngine;

[RequireComponent(typeof (ThirdPersonCharacter))]
public class ThirdPersonUserControl : MonoBehaviour
{
	private ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object
	private Transform m_Cam;                  // A reference to the main camera in the scenes transform
	private Vector3 m_CamForward;             // The current forward direction of the camera
	private Vector3 m_Move;
	private bool m_Jump;
	[HideInInspector] public bool InTheBoxTrigger;
	public Vector3 BaseDirection= new Vector3(1f,1f,1f);
	public float BoxTriggerValue=0f;
	public bool InHighwayTrigger;
	public float HighwayTriggerValue=0f;

	public bool InMirrorTrigger;
	public float MirrorTriggerValue=0f;
	private bool standaloneInteractEnable=true;

	[HideInInspector] public Vector3 Movement;
	public ThirdPersonMobileControl MobileControllerAxis;
	public ControlMode ControlType=ControlMode.General;
	public enum ControlMode
	{
		General,
		Room,
		Ending
	}

	public ThirdPersonCharacter GetCharacter()
	{
		return m_Character;
	}

	private void Start()
	{
		// get the transform of the main camera
		if (Camera.main != null)
		{
			m_Cam = Camera.main.transform;
		}
		else
		{
			Debug.LogWarning(
				"Warning: no main camera found. Third person character needs a Camera tagged \"MainCamera\", for camera-relative controls.", gameObject);
		}

		// get the third person character ( this should never be null due to require component )
		m_Character = GetComponent<ThirdPersonCharacter>();
		standaloneInteractEnable = true;
	}

	

	private void Update()
	{
		// Space interacts; the flag keeps one press from firing twice within 0.5 s.
		if (standaloneInteractEnable && Input.GetKeyDown(KeyCode.Space))
		{
			m_Character.Interact(true);
			standaloneInteractEnable = false;
			Invoke("ResetStandAloneInteraction", 0.5f);
		}
	}

	void ResetStandAloneInteraction()
	{
		standaloneInteractEnable = true;
	}

	// Fixed update is called in sync with physics
	private void FixedUpdate()
	{
 		float multi=1f;
 		if(ControlType==ControlMode.Room)
 		{

 			// Room mode scales joystick input to 60%.
 			multi=0.6f;
 		}
		float h = MobileControllerAxis.Horizontal()*multi;
		float v = MobileControllerAxis.Vertical()*multi;
		bool crouch = false;
		if(InTheBoxTrigger)
		{
			// Horizontal input goes to BoxTriggerValue instead of moving; vertical input under
			// 0.75 in size is dropped.
			BoxTriggerValue=h;
			h = 0f;
			v = v<0.75f && v>-0.75f?0f:v;
		}
		if(InHighwayTrigger)
		{
			// Vertical input goes to HighwayTriggerValue; horizontal input under 0.35 in size is
			// dropped.
			HighwayTriggerValue=v;
			v = 0f;
			h = h<0.35f && h>-0.35f?0f:h;
		}
		if(InMirrorTrigger)
		{
			MirrorTriggerValue=h;
			h = 0f;
		}
		// calculate move direction to pass to character
		if (ControlType==ControlMode.General)//Movement inside the corridor
		{
			m_Move = v * Vector3.forward + h * Vector3.right;
		}
		else if(ControlType==ControlMode.Room)
		{
			// Room mode moves relative to the main camera, so a camera tagged MainCamera is
			// needed; the other modes use world axes.
			m_Move = v * Camera.main.transform.forward + h* Camera.main.transform.right;;
		}
		else if(ControlType==ControlMode.Ending)//Movement inside the corridor
		{
			m_Move = v * Vector3.forward + h * Vector3.right;
		}

		bool walkToggleByDefault = false;
		// walkToggle is always false here, so walkMultiplier is 1 and Move never applies the
		// walking cap.
		bool walkToggle = walkToggleByDefault;
		float walkMultiplier = walkToggle ? 0.625f : 1f;
		// Movement is set before the input check, so it keeps the joystick value even while input
		// is off.
		Movement = m_Move * walkMultiplier;

		if(!GameUtility.AllowUserInput)
		{
			m_Move = Vector3.zero;
			m_Jump = false;
		}
		// pass all parameters to the character control script
		m_Character.Move(m_Move, crouch, m_Jump ,walkToggle, walkMultiplier);
		// Jump is consumed on every physics step.
		m_Jump=false;
	}
}
