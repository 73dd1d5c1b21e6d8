using UnityEngine;

public class PuzzleHelper : MonoBehaviourHelper {

    public RainPuzzleSystem System;
    public EventGround GroundOwner;
    bool IsRaining;
    bool IsDarken;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Once the stage ends, the weather is left as it is.
        if (GroundOwner.StageFinished || GroundOwner.IsEndingReady)
        {
            return;
        }
        float dist = Vector3.Distance(System.transform.position, GlobalGameCharacter.transform.position);
        // Rain holds within 10 units and darkness within 30, so the sky darkens before rain falls.
        if (dist < 10.0f && !IsRaining)
        {
            System.StartRaining();
            IsRaining = true;
        }
        else if(dist > 10.0f && IsRaining)
        {
            System.StopRaining();
            IsRaining = false;
        }
        if (dist < 30.0f && !IsDarken) 
        {
            System.StartDarken();
            IsDarken = true;
        }
        else if(dist > 30.0f && IsDarken)
        {
            System.StopDarken();
            IsDarken = false;
        }
	}
}
