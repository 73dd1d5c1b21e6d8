/*
 * Starts the divided ending once, when the object named Player enters this trigger while LanternA
 * is lit. It then removes the gate blocker, switches off view division, starts the ground owner's
 * ending object and opens the door.
 */
using UnityEngine;

public class DividedEndingInit : MonoBehaviour
{
    public EventGround GroundOwner;
    public ViewDivideManager VideDivideManager;
    public Animator DoorAnim;
    bool Activated;

    public GameObject GateBlocker;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider obj)
    {
        if(obj.gameObject.name == "Player" && !Activated && VideDivideManager.LanternA.Lighted) 
        {
            GateBlocker.SetActive(false);
            VideDivideManager.Enabled = false;
            GroundOwner.EndingObj.InitEnding();
            DoorAnim.SetBool("Open", true);
            // Later entries are ignored, so the ending starts only once.
            Activated = true;
        }
    }
}
