using UnityEngine;

public class gravity : MonoBehaviour {
	public Rigidbody forcee;



	// Use this for initialization
	void Start () {
		// The first push comes 4 seconds after Start, then one every 4 seconds.
		InvokeRepeating("Force",4,4);

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void Force()
	{
		// This uses the default ForceMode.Force. One call adds 900 × fixedDeltaTime of impulse,
		// for example 18 at a 0.02 s step.
		forcee.AddForce(forcee.transform.up * 900);
		
		
	}
}
