/*
 * For testing, when a prefab is assigned, copies ForceEndJourney to the global flag, makes the
 * scene object with the prefab's name the current event stage, and can hide general ground after
 * one second.
 */
using UnityEngine;

public class DEBUGGameDesignHelper : MonoBehaviourHelper
{
    public GameObject prefab;

    public bool DisableInitialJourney = true;
    public bool ForceEndJourney = false;

    public bool TurnoffGeneralGround = false;
	// Use this for initialization
	void Start ()
    {
        if (!prefab)
            return;
        GlobalGhostGirl.DEBUGForceEndJourney = ForceEndJourney;
        
        GlobalGameState.CurrentEventStage = GameObject.Find(prefab.name).GetComponent<EventGround>();

        if (TurnoffGeneralGround)
            Invoke("DebugGroundHide", 1f);
    }

    void DebugGroundHide()
    {
        GlobalGroundGenerator.GeneralPool.DebugHideAllGeneralGround();
    }
}
