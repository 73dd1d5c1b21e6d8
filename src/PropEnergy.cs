/*
 * Registers this energy prop for the ghost's half-second proximity scan. The first Interact
 * consumes it once: particles are steered toward the ghost's ConsumeTarget, the ghost gains
 * energy, emission stops after 1.2 s and steering after 3 s. PlayerInFront is set and cleared when
 * an object named exactly "Player" enters or leaves the trigger.
 */
using UnityEngine;

public class PropEnergy : InteractiveObject
{
	[HideInInspector]
	public bool Activated = false;

	ParticleSystem ps;

	bool FollowGirlPos = false;

	float TowardSpeed = 95f;

	void Start()
	{
		ps = GetComponentInChildren<ParticleSystem>();

		InteractionLookTarget = this.gameObject;
		// Registration happens in Start, so GhostMovement's scan can see this prop only after that
		// point.
		GlobalGameState.PropEnergyArray.Add(gameObject);
	}

	public void PlayVFX()
	{
		if(!ps) { return; }
	
		ps.Play();
	}

	public void StopVFX()
	{
		if(!ps) { return; }
	
		ps.Stop();
	}

	void StopFollowing()
	{
		FollowGirlPos = false;
	}

	void LateUpdate()
	{
		UpdateParticleTowardsGhost();
	}

	void UpdateParticleTowardsGhost()
	{
		if(!FollowGirlPos) { return; }

		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.particleCount + 1];

		int count = ps.GetParticles(particles);

		for (int i = 0; i < count; ++i)
		{
			Vector3 particleWorldPosition = particles[i].position;

			// Speed is deltaTime × 95. At 60 fps that is about 1.6 units per second, so the speed
			// changes with frame rate.
			particles[i].velocity = (GlobalGhostGirl.ConsumeTarget.position - particleWorldPosition).normalized * Time.deltaTime * TowardSpeed;
		}
		
		ps.SetParticles(particles, count);
	}

	#region - Public -
	public void ActivateConsumeVFX()
	{
		FollowGirlPos = true;

		GlobalGhostGirl.ActivateAddEnergyVFX();

		// stop looping & let the current cycle die out after Invoked time
		Invoke("StopVFX",1.2f);

		Invoke("StopFollowing",3f);
	}
	#endregion

	#region - Override -
	public override void Interact ()
	{
		//Consume it!!
		if(!Activated)
		{
			ActivateConsumeVFX();

			// The flag blocks repeat consumption and also excludes this prop from the ghost's
			// distance-based glow.
			Activated = true;
		}
	}
	#endregion

	void OnTriggerEnter(Collider obj)
	{
		if(obj.gameObject.name == "Player")
		{
			PlayerInFront = true;
		}
	}

	void OnTriggerExit(Collider obj)
	{
		if(obj.gameObject.name == "Player")
		{
			PlayerInFront = false;
		}
	}
}
