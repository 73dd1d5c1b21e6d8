using System;
using UnityEngine;

/// <summary>
/// Start fetches these three components without null checks, so the attributes keep them present.
/// </summary>
[RequireComponent(typeof (Rigidbody))]
[RequireComponent(typeof (CapsuleCollider))]
[RequireComponent(typeof (Animator))]
public class ThirdPersonCharacter : MonoBehaviourHelper
{
	[SerializeField] float m_MovingTurnSpeed = 360;
	[SerializeField] float m_StationaryTurnSpeed = 180;
	[SerializeField] float m_JumpPower = 12f;
	[Range(1f, 4f)][SerializeField] float m_GravityMultiplier = 2f;
	[SerializeField] float m_RunCycleLegOffset = 0.2f; //specific to the character in sample assets, will need to be modified to work with others
	[SerializeField] float m_MoveSpeedMultiplier = 1f;
	[SerializeField] float m_AnimSpeedMultiplier = 1f;
	[SerializeField] float m_GroundCheckDistance = 0.1f;

	public Renderer ModelRenderer;

	Rigidbody m_Rigidbody;

	[HideInInspector] public Animator PlayerAnimator;
	[HideInInspector] public ThirdPersonUserControl UserController;

	public GameObject CameraTarget;
	public GameObject LowCameraTarget;
	public GameObject HighCameraTarget;

	public FootStep FootstepL;
	public FootStep FootstepR;

	public bool ForceEnableInput = false;

	bool m_IsGrounded;
	bool m_IsCarryingStuff;
	bool m_Crouching;
	float m_OrigGroundCheckDistance;
	const float k_Half = 0.5f;
	float m_TurnAmount;
	float m_ForwardAmount;
	Vector3 m_GroundNormal;
	float m_CapsuleHeight;
	Vector3 m_CapsuleCenter;
	CapsuleCollider m_Capsule;
	Rigidbody m_MovingObjectRBD;
	public float MoveSpeed=0f;
	public bool CurrentInteraction = false;


	void Start()
	{
		PlayerAnimator = GetComponent<Animator>();
		m_Rigidbody = GetComponent<Rigidbody>();
		m_Capsule = GetComponent<CapsuleCollider>();
		m_CapsuleHeight = m_Capsule.height;
		UserController = GetComponent<ThirdPersonUserControl>();

		m_CapsuleCenter = m_Capsule.center;
		// All rotation axes are frozen so physics never tips the capsule; turning happens only
		// through transform.Rotate and root motion.
		m_Rigidbody.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		// Airborne code changes the ground check distance, and this copy is what it restores while
		// falling.
		m_OrigGroundCheckDistance = m_GroundCheckDistance;


		if(ForceEnableInput)
		{
			GameUtility.AllowUserInput= true;
		}
	}

	void Update()
	{
		CheckStopCarrying();
	}

	public void Interact(bool interaction)
	{
		if(GameUtility.AllowUserInput)
		{
			CurrentInteraction= interaction;
			// Each call restarts the 0.3 s timer, so CurrentInteraction stays true until 0.3 s
			// after the last call.
			CancelInvoke("StopInteraction");
			Invoke("StopInteraction",0.3f);
			// TryCarry runs first; once it sets m_MovingObjectRBD, TryOpenDoor returns early in
			// this same call.
			TryCarry(interaction);
			TryOpenDoor(interaction);
			TryInteraction(interaction);
			TryPropEnergy(interaction);
		}
	}

	void StopInteraction()
	{
		CurrentInteraction = false;
	}

	public void Move(Vector3 move, bool crouch, bool jump, bool isWalking, float walkspeed)
	{
		// convert the world relative moveInput vector into a local-relative
		// turn amount and forward amount required to head in the desired
		// direction.
		MoveSpeed = move.magnitude;
		// Input longer than 1 is clamped, e.g. (1,0,1) of length 1.41 becomes about (0.71,0,0.71),
		// so diagonals are not faster. MoveSpeed above keeps the unclamped length.
		if (move.magnitude > 1f) move.Normalize();
		move = transform.InverseTransformDirection(move);
		// Must run before the projection, since it sets m_GroundNormal and the grounded flag used
		// below.
		CheckGroundStatus();
		move = Vector3.ProjectOnPlane(move, m_GroundNormal);
		// Turn is the angle from local forward in radians: input to the right gives about 1.57,
		// input straight behind about 3.14.
		m_TurnAmount = Mathf.Atan2(move.x, move.z);
		m_ForwardAmount = move.z;

		if (isWalking && !m_MovingObjectRBD && !m_IsCarryingStuff)
		{
			// Walking caps the forward amount at walkspeed, except while an object is held or
			// being carried.
			m_ForwardAmount = Mathf.Min(walkspeed,m_ForwardAmount);
		}

		// control and velocity handling is different when grounded and airborne:
		ApplyExtraTurnRotation();
		if (m_IsGrounded)
		{
			HandleGroundedMovement(crouch, jump);
		}
		else
		{
			HandleAirborneMovement();
		}

		UpdateAnimator(move); // send input and other state parameters to the animator
	}

	public void StopInputAndResetIn(float duration)
	{
		m_ForwardAmount = 0f;
		m_TurnAmount = 0f;
		GameUtility.AllowUserInput = false;
		Invoke("ResetInput",duration);
	}

	void ResetInput()
	{
		GameUtility.AllowUserInput = true;
	}

	void CheckStopCarrying()
	{
		// A carried object that was destroyed compares as null in Unity, which ends the carry
		// state here.
		if(m_IsCarryingStuff && !m_MovingObjectRBD)
		{
			m_IsCarryingStuff = false;
			m_MovingObjectRBD=null;
			// The link to a body that is gone is not made.
			CancelInvoke("LinkJointToCharacter");
		}
	}

	void TryOpenDoor(bool interaction)
	{
		if(m_MovingObjectRBD)
		{
	    	return;
		}
		if(!UserController)
		{
			return;
		}
		// Ending mode reads doors from GlobalGameStateLastPuzzle, so only the other modes need
		// GlobalGameState and its current stage.
		if(UserController.ControlType!=ThirdPersonUserControl.ControlMode.Ending && !GlobalGameState)
		{
			return;
		}
		if(UserController.ControlType!=ThirdPersonUserControl.ControlMode.Ending && !GlobalGameState.CurrentEventStage)
		{
			return;
		}
		if(interaction)
		{
			OpenableObject[] AllOpenableObjects;
			if(UserController.ControlType==ThirdPersonUserControl.ControlMode.Ending)
			{
				AllOpenableObjects = GlobalGameStateLastPuzzle.Openables;
			}
			else
			{
				AllOpenableObjects = GlobalGameState.CurrentEventStage.Openables;
			}
			for(int i = 0; i<AllOpenableObjects.Length;i++)
			{
				if(!AllOpenableObjects[i])
				{
					continue;
				}
				OpenableObject CurrentObject = AllOpenableObjects[i];
				if(!CurrentObject)
				{
					continue;
				}
		    	// Every closed door the player stands in front of is opened, not only the first
		    	// match.
		    	if(CurrentObject.PlayerInFront && !CurrentObject.IsOpen)
		    	{
						PlayerAnimator.SetTrigger("DoorOpen");
						// The trigger is consumed on the next animator update, so this length is
						// that of the state playing now, not of the door clip.
						StartCoroutine(GameUtility.StopUserInputForTime(PlayerAnimator.GetCurrentAnimatorStateInfo(0).length*0.45f));
						StartCoroutine(GameUtility.LookAtInteraction(CurrentObject.InteractionLookTarget, 4.5f, gameObject));
						CurrentObject.TryOpen();
		    	}
		    }
	 	}
	}

	public void OpenDoorAnimation()
	{
		PlayerAnimator.SetTrigger("DoorOpen");
	}

	void TryInteraction(bool interaction)
	{
	    if(!GlobalGameState || !GlobalGameState.CurrentEventStage)
	    {
	    	return;
	    }
	    if(interaction)
	    {
			InteractiveObject[] AllInteractiveObjects= GlobalGameState.CurrentEventStage.Interactibles;
			for(int i = 0; i<AllInteractiveObjects.Length;i++)
			{
				if(!AllInteractiveObjects[i])
				{
					continue;
				}
				InteractiveObject CurrentObject = AllInteractiveObjects[i];
				if(!CurrentObject)
				{
					continue;
				}
		    	if(CurrentObject.PlayerInFront)
		    	{
					PlayerAnimator.SetTrigger("DoorOpen");
					float clipFraction = 0.25f;
					StartCoroutine(GameUtility.StopUserInputForTime(PlayerAnimator.GetCurrentAnimatorStateInfo(0).length*(clipFraction)));
					StartCoroutine(GameUtility.LookAtInteraction(CurrentObject.InteractionLookTarget, 2.5f, gameObject));
					CurrentObject.Interact();
		    	}
		    }
	 	}
	}

	void TryPropEnergy(bool interaction)
	{
	    if(!GlobalGameState)
	    {
	    	return;
	    }
	    if(interaction)
	    {
			// Entries may be null or have no PropEnergy in their children; both are skipped.
			for(int i = 0; i<GlobalGameState.PropEnergyArray.Count;i++)
			{
				if(!GlobalGameState.PropEnergyArray[i])
				{
					continue;
				}
			    GameObject CurrentLight = GlobalGameState.PropEnergyArray[i];
			    PropEnergy CurrentObject = CurrentLight.GetComponentInChildren<PropEnergy>();
			    if(!CurrentObject)
			    {
			    	continue;
			    }
		    	if(CurrentObject.PlayerInFront)
		    	{
					PlayerAnimator.SetTrigger("DoorOpen");
					float clipFraction = 0.5f;
					StartCoroutine(GameUtility.StopUserInputForTime(PlayerAnimator.GetCurrentAnimatorStateInfo(0).length*(clipFraction)));
					StartCoroutine(GameUtility.LookAtInteraction(CurrentObject.InteractionLookTarget, 2.5f, gameObject));
					CurrentObject.Interact();
			    }
		    }
		}
	}

	void TryCarry(bool interaction)
	{
		if(m_MovingObjectRBD)
		{
	    	return;
		}
		if(!m_IsCarryingStuff && interaction)
		{
			// The empty array makes the loop do nothing when there is no game state or event
			// stage.
			CarriableObject[] AllCarriableObjects= new CarriableObject[0];
			if(GlobalGameState && GlobalGameState.CurrentEventStage)
			{
				AllCarriableObjects= GlobalGameState.CurrentEventStage.Carriables;
			}
			for(int i = 0; i<AllCarriableObjects.Length;i++)
			{
				if(!AllCarriableObjects[i] || !AllCarriableObjects[i].gameObject.activeSelf)
				{
					continue;
				}
				// Only CarriableMind items that report Ready can be picked up.
				if(!(AllCarriableObjects[i] as CarriableMind))
				{
					continue;
				}
				if(!(AllCarriableObjects[i] as CarriableMind).Ready)
				{
					continue;	
				}
				float maxDistance = AllCarriableObjects[i].CarryThreshold;
				if(Vector3.Distance(AllCarriableObjects[i].gameObject.transform.position, this.transform.position) < maxDistance)
				{
					Vector3 targetPos = AllCarriableObjects[i].transform.position;
					Vector3 targetDir = new Vector3(targetPos.x - transform.position.x, 0, targetPos.z - transform.position.z).normalized;
			        // The item must be in front: a dot above 0.1 on the flat direction means less
			        // than about 84 degrees off forward.
			        if(Vector3.Dot(targetDir, transform.forward) > 0.1f)
			        {
						// A Rigidbody and FixedJoint are added at pickup when missing, so the item
						// can be linked to the character.
						if(!AllCarriableObjects[i].gameObject.GetComponent<Rigidbody>())
						{
							AllCarriableObjects[i].gameObject.AddComponent<Rigidbody>();
						}
						if(!AllCarriableObjects[i].gameObject.GetComponent<FixedJoint>())
						{
							AllCarriableObjects[i].gameObject.AddComponent<FixedJoint>();
						}
			        	float WaitTime = 0.5f;
						StartCoroutine(GameUtility.StopUserInputForTime(WaitTime));
			        	StartCoroutine(GameUtility.LookAtInteraction(AllCarriableObjects[i].gameObject, 30f, gameObject));
						m_MovingObjectRBD = AllCarriableObjects[i].gameObject.GetComponent<Rigidbody>();
						// The joint is connected 0.5 s later, matching the input pause, unless
						// the item is gone by then.
						Invoke("LinkJointToCharacter",0.5f);
						m_IsCarryingStuff = true;
						AllCarriableObjects[i].StartCarrying();
						// Only one item is picked up per interaction.
						break;
			        }
				}
			}
		}
	}

	void LinkJointToCharacter()
	{
		FixedJoint joint = m_MovingObjectRBD.gameObject.GetComponent<FixedJoint>();
		joint.connectedBody = this.gameObject.GetComponent<Rigidbody>();
	}

	void ScaleCapsuleForCrouching(bool crouch)
	{
		if (m_IsGrounded && crouch)
		{
			if (m_Crouching) return;
			// Height and center are halved once; m_Crouching prevents halving again, and the else
			// branch restores the values saved in Start.
			m_Capsule.height = m_Capsule.height / 2f;
			m_Capsule.center = m_Capsule.center / 2f;
			m_Crouching = true;
		}
		else
		{
			m_Capsule.height = m_CapsuleHeight;
			m_Capsule.center = m_CapsuleCenter;
			m_Crouching = false;
		}
	}
	void PreventStandingInLowHeadroom()
	{
	}

	void UpdateAnimator(Vector3 move)
	{
		PlayerAnimator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
		PlayerAnimator.SetFloat("Turn", m_TurnAmount, 0.1f, Time.deltaTime);
		PlayerAnimator.SetBool("Crouch", m_Crouching);
		PlayerAnimator.SetBool("OnGround", m_IsGrounded);
		PlayerAnimator.SetBool("OnCarryStuff", m_IsCarryingStuff);

		if (!m_IsGrounded)
		{
			PlayerAnimator.SetFloat("Jump", m_Rigidbody.velocity.y);
		}

		// calculate which leg is behind, so as to leave that leg trailing in the jump animation
		// (This code is reliant on the specific run cycle offset in our animations,
		// and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
		float runCycle =
			Mathf.Repeat(PlayerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
		// E.g. offset 0.2 and normalized time 0.4 give 0.6, so jumpLeg is -m_ForwardAmount.
		float jumpLeg = (runCycle < k_Half ? 1 : -1) * m_ForwardAmount;
		if (m_IsGrounded)
		{
			PlayerAnimator.SetFloat("JumpLeg", jumpLeg);
		}

		// the anim speed multiplier allows the overall speed of walking/running to be tweaked in the inspector,
		// which affects the movement speed because of the root motion.
		if (m_IsGrounded && move.magnitude > 0)
		{
			PlayerAnimator.speed = m_AnimSpeedMultiplier;
		}
		else
		{
			// don't use that while airborne
			PlayerAnimator.speed = 1;
		}
	}


	void HandleAirborneMovement()
	{
		// apply extra gravity from multiplier:
		Vector3 extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
		// Physics already applies gravity once, so only the part beyond 1x is added; multiplier 2
		// adds one more gravity as force.
		m_Rigidbody.AddForce(extraGravityForce);

		// While rising, the ray is kept very short so it does not ground the character right after
		// takeoff; full length returns once falling.
		m_GroundCheckDistance = m_Rigidbody.velocity.y < 0 ? m_OrigGroundCheckDistance : 0.01f;
	}


	void HandleGroundedMovement(bool crouch, bool jump)
	{
		// check whether conditions are right to allow a jump:
		if (jump && !crouch)
		{
			// A jump starts only while the "Grounded" animator state plays.
			if (PlayerAnimator.GetCurrentAnimatorStateInfo(0).IsName("Grounded"))
			{
				// jump!
				m_Rigidbody.velocity = new Vector3(m_Rigidbody.velocity.x, m_JumpPower, m_Rigidbody.velocity.z);
				m_IsGrounded = false;
				// Clearing the grounded flag lets the upward velocity stand, since OnAnimatorMove
				// only sets velocity while grounded.
				PlayerAnimator.applyRootMotion = false;
				m_GroundCheckDistance = 0.1f;
			}
		}
	}

	void ApplyExtraTurnRotation()
	{
		float multRotate=1.3f;
		// help the character turn faster (this is in addition to root rotation in the animation)
		float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed*multRotate, m_MovingTurnSpeed*multRotate, m_ForwardAmount);
		transform.Rotate(0, m_TurnAmount*turnSpeed*Time.deltaTime, 0);
	}


	public void OnAnimatorMove()
	{
		// we implement this function to override the default root motion.
		// this allows us to modify the positional speed before it's applied.
		if (m_IsGrounded && Time.deltaTime > 0)
		{
			// Root-motion displacement becomes velocity, e.g. 0.05 units over 0.02 s is 2.5
			// units/s; the deltaTime check avoids dividing by zero when paused.
			Vector3 v = (PlayerAnimator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;

			// we preserve the existing y part of the current velocity.
			v.y = m_Rigidbody.velocity.y;
			m_Rigidbody.velocity = v;
		}
	}


	void CheckGroundStatus()
	{
		RaycastHit hitInfo;
		// 0.1f is a small offset to start the ray from inside the character
		// it is also good to note that the transform position in the sample assets is at the base of the character
		if (Physics.Raycast(transform.position + (Vector3.up * 0.1f), Vector3.down, out hitInfo, m_GroundCheckDistance))
		{
			m_IsGrounded = true;
			PlayerAnimator.applyRootMotion = true;
		}
		else
		{
			m_IsGrounded = false;
			PlayerAnimator.applyRootMotion = false;
		}
		// The normal is always up, so the projection in Move only removes the vertical part of the
		// input.
		m_GroundNormal = Vector3.up;
	}
}
