/*
 * Drives a companion body that trails the player character, hovers at a rest spot, or flies to an
 * event trigger, picking the motion from GhostState on every physics step while following is on.
 * StartPointing, StartResting and StartTriggering switch the state, toggle PuzzleBlocker and
 * restart the smoothing ramp in AnimateSmooth, which TickMoving and TickPointing both read.
 * LateUpdate ends the journey once GlobalGhostGirl's body enters the current place bound. In a
 * flashback stage it does so only when IsReadyForStoryDoor passes. Energy rises through
 * ActivateAddEnergyVFX, which fades the second material's colour and floats through
 * ColorAnimation, while a half-second repeating scan lights nearby energy props.
 */
using UnityEngine;
using System.Collections;

public class GhostMovement : MonoBehaviourHelper
{
	#region Public
	[HideInInspector]
	public int EnergyQuantity = 0;

	public int MaxEnergyQuantity = 3;

	[HideInInspector]
	public WorldCoordinate PointingCoord;

	public enum State { Pointing, Resting, Triggering };

	public State GhostState;

	[Space(30)]
	public float PointingYOffset = 10f;
	#endregion

	#region Script
	private bool m_isFollowing = true;

	[SerializeField]
	private float GhostMovementSmooth = 3f;

	[HideInInspector]
	public Rigidbody RootBody;

	Vector3 diff;

	Vector3 DesiredMovingPosition;
	Vector3 DesiredRestPosition;
	Vector3 DesiredPointingPosition;

	[HideInInspector]
	public Animator GhostAnim;

	[HideInInspector]
	public bool IsGhostLookAtEnabled = false;

	public bool DEBUGDisableFollow = false;
	public bool DEBUGForceEndJourney = false;
	public Renderer ModelRenderer;
	public Transform ConsumeTarget;

	[Space(10)]
	[Tooltip("OneShot FX:Effects that triggered when she consumes energy")]
	public ParticleSystem EnergyConsumingVFX;

	[Tooltip("Loop FX:Effects starts and looping while she contains energy")]
	public ParticleSystem EnergyActivatedVFX;

	public ParticleSystem JitterParticle;

	private float OriginalSmooth;

	public Color EnergyActivatedClr;
	public Color EnergyConsumingClr;

	public float EnergyActivatedMult;
	public float EnergyConsumingMult;

	public AnimationCurve EnergyFillCurve;

	private float Damper;

	private Color OriginalClr;
	private float OriginalMult;

	public GameObject PuzzleBlocker;

	public GameObject GhostEndJourneyCameraTarget;
	#endregion

	/// <summary>
	/// Needs a full energy count and a map ID at the top of its band: 0–2 need 2, 3–4 need 4, 5–6
	/// need 6, 7–8 need 8, 9–11 need 11. For example, map 3 falls in the "&lt; 5" band and fails
	/// because 3 != 4. Map 12 or higher matches no band, so it stays false.
	/// </summary>
	public bool IsReadyForStoryDoor()
	{
		bool ConditionMet = false;

		if(GlobalGameState.CurrentMapID < 3)    { ConditionMet = GlobalGameState.CurrentMapID == 2; }	
		else
		if(GlobalGameState.CurrentMapID < 5)    { ConditionMet = GlobalGameState.CurrentMapID == 4; }
		else
		if(GlobalGameState.CurrentMapID < 7)    { ConditionMet = GlobalGameState.CurrentMapID == 6; }
		else
		if(GlobalGameState.CurrentMapID < 9)    { ConditionMet = GlobalGameState.CurrentMapID == 8; }
		else
		if(GlobalGameState.CurrentMapID < 12)   { ConditionMet = GlobalGameState.CurrentMapID == 11;}

		return EnergyQuantity == MaxEnergyQuantity && ConditionMet;
	}

	void Awake()
	{
		// Cached so AnimateSmooth can ramp back up to this value after it zeroes the smoothing.
		OriginalSmooth = GhostMovementSmooth;

		RootBody = GetComponent<Rigidbody>();
		GhostAnim = transform.parent.gameObject.GetComponent<Animator>();

		m_isFollowing = true;

		// This startup offset scales the sideways and depth sway in TickMoving. A zero diff.x
		// removes the sideways sway entirely.
		diff = RootBody.transform.position - GlobalGameCharacter.transform.position;
	}

	void Start ()
	{
		GhostAnim.SetBool("GhostPointing", false);
		
		// Polls prop distances every 0.5 s, starting 0.5 s after Start. It runs by method name, so
		// renaming IteratePropParticles silently stops it.
		InvokeRepeating("IteratePropParticles",0.5f,0.5f);
		// Captures the second material's starting values so TurnBackToOrigColor can restore them.
		// The renderer needs at least two materials.
		OriginalClr = ModelRenderer.materials[1].GetColor("_MaxColor");

		OriginalMult = ModelRenderer.materials[1].GetFloat("_MinY");
	}

	public void DeactiveFollow()
	{
		m_isFollowing = false;
	}

	void FixedUpdate()
	{
		// Once DeactiveFollow runs, both ticks stop for good, because nothing here sets the flag
		// back to true.
		if (!m_isFollowing)
			return;

		TickMoving();
		TickPointing();
	}

	void LateUpdate()
	{
		if (!m_isFollowing)
			return;

		bool GhostNearPlace = GhostState != State.Resting && GhostState != State.Triggering && GlobalGameState.CurrentPlaceBound.IsInside(GlobalGhostGirl.RootBody.transform.position);

		if(GhostNearPlace)
		{
			// Finds the live copy by the prefab name plus "(Clone)", the name Unity gives
			// instantiated copies. If no copy is found, tmpEvent is null and the story-door check
			// below is skipped.
			GameObject CurrentSimulationZone = GameObject.Find(GlobalPuzzlePoolManager.Prefabs[GlobalGameState.CurrentMapID].name + "(Clone)");

			EventGround tmpEvent = CurrentSimulationZone ? CurrentSimulationZone.GetComponent<EventGround>() : null;

			//Check if in story mode
			if(tmpEvent && tmpEvent.EventGroundState == EventGround.State.Flashback)
			{
				//Check if the conditions are all met
				if (!IsReadyForStoryDoor())
				{
					return;
				}
			}
		
			//EndJourney
			float ResultTime = 0.5f;
			GlobalGameState.EndJourney(ResultTime);

			GlobalCamera.LookAtObjectAndComeback(GhostEndJourneyCameraTarget, 0.4f, 2.2f);
		}

		//Turn to storydoor state
		if(IsReadyForStoryDoor() && GhostState == State.Resting && (GhostState != State.Triggering) && GlobalGameState.CurrentEventStage.EventGroundState == EventGround.State.Flashback)
		{
			StartTriggering();
		}
	}

	public void StartPointing(float DelayLookAtTime)
	{
		//Go into Pointing Mode
		GhostState = State.Pointing;

		PuzzleBlocker.SetActive(false);

		//Speed
		StartCoroutine(AnimateSmooth(0.15f));

		//Destimation
		PointingCoord = GlobalPuzzleData.EventInfos[GlobalGameState.CurrentMapID].Coord;

		// Look-at and the pointing animation start only after the delay. Until then TickPointing
		// leaves the rotation alone.
		Invoke("EnablePointingAndLookAt", DelayLookAtTime);
	}

	public void StartResting(float DelayLookAtTime)
	{
		GhostState = State.Resting;

		PuzzleBlocker.SetActive(true);

		//Speed
		StartCoroutine(AnimateSmooth(0.35f));

		//Destimation
		DesiredRestPosition = RootBody.transform.position;
		// The rest spot is frozen at the current body position, lifted 0.265 units. TickMoving
		// then bobs around this spot instead of following the character.
		DesiredRestPosition.y = DesiredRestPosition.y + 0.265f;

		// Only clears the animator flag. IsGhostLookAtEnabled stays as it was, so TickPointing
		// keeps aiming at the rest look-at point.
		Invoke("DisablePointing", DelayLookAtTime);
	}

	public void StartTriggering()
	{
		GhostState = State.Triggering;

		PuzzleBlocker.SetActive(true);

		//Speed
		StartCoroutine(AnimateSmooth(0.25f));

		// Unlike pointing, look-at turns on immediately and no animator flag changes.
		IsGhostLookAtEnabled = true;
	}

	void TickMoving()
	{
		if(GhostState == State.Pointing)
		{
			// Worked example with diff = (2, y, 1) at Time.time 0: X = 2, Y = 1.5, Z = 1 × (0 −
			// 1.3) = −1.3. Over time Y swings from 1.2 to 1.8 above the character. Z moves between
			// −1.3·diff.z and −2.3·diff.z, because Clamp01 cuts off the negative half of the sine.
			float Offset_X = diff.x * Mathf.Cos(Time.time * 0.7f);
			float Offset_Y = Mathf.Sin(Time.time * 0.3f) * 0.3f + 1.5f;
			float Offset_Z_Start = -1.3f;
			float Offset_Z = diff.z * (Mathf.Clamp01(Mathf.Sin(Time.time * 0.3f)) * -1.0f + Offset_Z_Start);
			
			DesiredMovingPosition = GlobalGameCharacter.transform.position + new Vector3(Offset_X,Offset_Y,Offset_Z);

			// Each step covers fixedDeltaTime × smooth of the remaining gap, for example 0.02 × 3
			// = 6 %. When AnimateSmooth has just zeroed the smoothing, the ghost holds still.
			RootBody.transform.position = Vector3.Lerp(transform.position, DesiredMovingPosition, Time.fixedDeltaTime * GhostMovementSmooth);
		}
		else
		if(GhostState == State.Resting)
		{
			float Offset_X = diff.x * Mathf.Cos(Time.time * 0.7f) * 0.2f;
			float Offset_Y = Mathf.Sin(Time.time * 0.3f) * 0.3f;
			float Offset_Z = diff.z * Mathf.Sin(Time.time * 0.3f) * 0.2f;

			DesiredMovingPosition = DesiredRestPosition + new Vector3(Offset_X,Offset_Y,Offset_Z);

			RootBody.transform.position = Vector3.Lerp(transform.position, DesiredMovingPosition, Time.fixedDeltaTime * GhostMovementSmooth);			
		}
		else
		if(GhostState == State.Triggering)
		{
			DesiredMovingPosition = GlobalGameState.CurrentEventStage.TriggerLocation.position;
			// Height is pinned at 0.95, whatever the trigger location's own height is.
			DesiredMovingPosition.y = 0.95f;
			
			RootBody.transform.position = Vector3.Lerp(transform.position, DesiredMovingPosition, Time.fixedDeltaTime * GhostMovementSmooth);
		}
	}

	void TickPointing()
	{
		if (IsGhostLookAtEnabled)
		{
			if(GhostState == State.Pointing)
			{
				// Aims 3.4 units toward −z of the event's world position, at the inspector-set
				// height PointingYOffset.
				DesiredPointingPosition = EventData.GetEventWorldPosition(PointingCoord);
				float Z_Offset = -3.4f;
				DesiredPointingPosition.z = DesiredPointingPosition.z + Z_Offset;
				DesiredPointingPosition.y = PointingYOffset;
			}
			else
			if(GhostState == State.Resting)
			{
				DesiredPointingPosition = GlobalGameState.CurrentEventStage.GhostRestLookAtPosition.position;
				DesiredPointingPosition.y = 0.6f;
			}
			else
			if(GhostState == State.Triggering)
			{
				DesiredPointingPosition = GlobalGameState.CurrentEventStage.GhostLookAtPosition.position;
				DesiredPointingPosition.y = 0.95f;
			}
			
			Vector3 RelativePos = DesiredPointingPosition - transform.position;
			Quaternion DesiredRotation = Quaternion.LookRotation(RelativePos);
			// Eases the rotation with the same factor as the movement, so a zeroed smoothing also
			// freezes turning.
			transform.rotation = Quaternion.Lerp(transform.rotation, DesiredRotation, Time.fixedDeltaTime * GhostMovementSmooth);
		}
	}

	void EnablePointingAndLookAt()
	{
		GhostAnim.SetBool("GhostTriggering",false);
		GhostAnim.SetBool("GhostPointing",true);
		IsGhostLookAtEnabled = true;
	}

	public void ToggleTriggeringAnimation(bool value)
	{
		GhostAnim.SetBool("GhostTriggering",value);
	}
	
	void DisablePointing()
	{
		GhostAnim.SetBool("GhostPointing",false);
	}
	
	void HIDEGHOST()
	{
		gameObject.SetActive(false);
	}

	#region Consume Reaction
	/// <summary>
	/// Restarts the smoothing at 0 and raises it as t grows by deltaTime × damping. Mathf.Lerp
	/// clamps t, so once t reaches 1 the value equals OriginalSmooth and the loop exits. For
	/// example, damping 0.25 takes about 4 s. If OriginalSmooth is 0, the loop never runs.
	/// </summary>
	IEnumerator AnimateSmooth(float damping)
	{
		GhostMovementSmooth = 0f;

		for (float t = 0.0f; GhostMovementSmooth < OriginalSmooth; t += Time.deltaTime * damping) 
		{
			GhostMovementSmooth = Mathf.Lerp(0f,OriginalSmooth,t);
			yield return null;
		}
	}

	void IteratePropParticles()
	{
		bool IsEnergyFull = EnergyQuantity == MaxEnergyQuantity;

		// With full energy, every registered prop's effect is switched off, activated or not.
		if(IsEnergyFull)
		{
			for(int i = 0; i <= GlobalGameState.PropEnergyArray.Count - 1; i++)
			{
				// Destroyed entries compare false through Unity's object bool conversion and are
				// skipped.
				if(!GlobalGameState.PropEnergyArray[i]) { continue; }

				PropEnergy tmpEnergy = GlobalGameState.PropEnergyArray[i].GetComponentInChildren<PropEnergy>();

				if(!tmpEnergy) { continue; }

				tmpEnergy.StopVFX();
			}

			return;
		}

		for(int i = 0; i <= GlobalGameState.PropEnergyArray.Count - 1; i++)
		{
			if(!GlobalGameState.PropEnergyArray[i]) { continue; }

			PropEnergy tmpEnergy = GlobalGameState.PropEnergyArray[i].GetComponentInChildren<PropEnergy>();

			if(!tmpEnergy) { continue; }

			// Props already consumed keep whatever state ActivateConsumeVFX left them in.
			if(tmpEnergy.Activated) { continue; }

			Vector3 PropPosData = GlobalGameState.PropEnergyArray[i].transform.position;
			Vector3 ModelRendererPos = ModelRenderer.gameObject.transform.position;

			// Measured from the model renderer, not the rigidbody. Props closer than 18 units
			// glow.
			bool InRange = Vector3.Distance(PropPosData, ModelRendererPos) < 18f;

			if(InRange)
			{
				tmpEnergy.PlayVFX();
			}
			else
			{
				tmpEnergy.StopVFX();
			}
		}
	}

	public void ActivateAddEnergyVFX()
	{
		// Calls at the cap are ignored, so the count never exceeds MaxEnergyQuantity.
		if(EnergyQuantity >= MaxEnergyQuantity) { return; }

		EnergyQuantity = EnergyQuantity + 1;

		// The coroutine copies Damper when it starts. So 3.0 (about a 1/3 s fade) applies to the
		// consuming colour, and the later 1.1 (about 0.9 s) applies to the delayed activated
		// colour.
		Damper = 3.0f;

		TurnToConsumingColor();

		if(!EnergyActivatedVFX.isPlaying)
			EnergyActivatedVFX.Play();

		if(EnergyConsumingVFX.isPlaying)
			EnergyConsumingVFX.Stop();

		EnergyConsumingVFX.Play();

		Damper = 1.1f;

		// After 1.86 s, the brightness moves to the level for the new count.
		Invoke("TurnToEnergyActivatedColor",1.86f);

		//Play Glow Sound
		GlobalAudioManager.SFXAudioSource.clip = GlobalAudioManager.GetSFX("energyconsume");
		// Clip, pitch and volume are set on the shared SFX source, which overwrites whatever
		// another caller set.
		GlobalAudioManager.SFXAudioSource.pitch = 1.0f;
		GlobalAudioManager.SFXAudioSource.volume = 0.5f;
		GlobalAudioManager.SFXAudioSource.PlayDelayed(0.22f);
	}

	public void ClearActivatedVFX()
	{
		EnergyActivatedVFX.Stop();
		
		EnergyQuantity = 0;

		// At 0.22 the restore fade lasts about 4.5 s and begins 1.1 s after the clear.
		Damper = 0.22f;

		Invoke("TurnBackToOrigColor",1.1f);
	}

	void TurnToConsumingColor()
	{
		StartCoroutine(ColorAnimation(EnergyConsumingClr,EnergyConsumingMult,Damper));
	}

	void TurnBackToOrigColor()
	{
		StartCoroutine(ColorAnimation(OriginalClr,OriginalMult,Damper));
	}
	
	void TurnToEnergyActivatedColor()
	{
		// The float casts avoid integer division. For example, 2 of 3 evaluates the curve at
		// 0.667, where integer math would give 0.
		float t = EnergyFillCurve.Evaluate((float)EnergyQuantity / (float)MaxEnergyQuantity);
		StartCoroutine(ColorAnimation(EnergyActivatedClr,EnergyActivatedMult * t,Damper));
	}

	IEnumerator ColorAnimation(Color targetColor,float targetMult, float damping)
	{
		JitterParticle.Play();

		// Starts from the material's current values rather than cached ones, so a new fade
		// continues smoothly from wherever an earlier fade stopped.
		Color origColor = ModelRenderer.materials[1].GetColor("_MaxColor");

		float origMult = ModelRenderer.materials[1].GetFloat("_MinY");

		for (float t = 0.0f; t < 1.0f; t += Time.deltaTime * damping) 
		{
			float r = Mathf.Lerp(origColor.r, targetColor.r, t);
			float g = Mathf.Lerp(origColor.g, targetColor.g, t);
			float b = Mathf.Lerp(origColor.b, targetColor.b, t);
			float mult = Mathf.Lerp(origMult,targetMult,t);
			
			// Alpha is forced to 1 during the fade, and the target's own alpha applies only at the
			// end.
			ModelRenderer.materials[1].SetColor("_MaxColor", new Color(r, g, b));
			ModelRenderer.materials[1].SetFloat("_MinY",mult);

			// _MaxY is always kept 0.18 below _MinY.
			ModelRenderer.materials[1].SetFloat("_MaxY", mult - 0.18f);
			yield return null;
		}

		// The loop exits before t reaches exactly 1, so the target values are written once more to
		// land precisely.
		ModelRenderer.materials[1].SetColor("_MaxColor", targetColor);
		ModelRenderer.materials[1].SetFloat("_MinY",targetMult);

		ModelRenderer.materials[1].SetFloat("_MaxY", targetMult - 0.18f);

		JitterParticle.Stop();
	}
	#endregion
}
