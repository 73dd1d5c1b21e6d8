/*
 * Makes a divider follow the player's x position while the player is inside the trigger. Once
 * lantern A sits more than TriggerXValue to the right of the divider, it closes the open door,
 * plays the door sound and turns the lantern off.
 */
using UnityEngine;

public class ViewDivideManager : MonoBehaviour
{
    public GameObject ViewDivider;
    public AudioSource DoorSound;
    public Animator DoorAnim;
    public DividedWorldLantern LanternA;

    private float previousXValue = 0;
    public EventGround GroundOwner;
    private float positionLerp = 0f;
    private GameObject Target = null;
    [HideInInspector]
    public bool Enabled = true;
    public float TriggerXValue = 0.05f;

    void Start()
    {

    }
    private void FixedUpdate()
    {
        if (Enabled && Target)
        {
            Vector3 newPos = ViewDivider.transform.position;
            newPos.x = Target.transform.position.x;
            // Each new player x restarts the ease. While the player moves, the divider keeps
            // lerping from where it is toward the latest x.
            if (Target.transform.position.x != previousXValue)
            {
                previousXValue = Target.transform.position.x;
                positionLerp = 0f;
            }
            if (positionLerp < 1f)
            {
                // The factor grows by one per second, so a still player is reached within about a
                // second.
                positionLerp += Time.fixedDeltaTime * 1f;
                ViewDivider.transform.position = Vector3.Lerp(ViewDivider.transform.position, newPos, positionLerp);
            }
            float Xvalue = LanternA.transform.position.x - ViewDivider.transform.position.x;
            // If the lantern is at 2.1 and the divider at 2.0, the gap of 0.1 exceeds 0.05. The
            // Open check makes this fire once per opening.
            if (Xvalue > TriggerXValue && DoorAnim.GetBool("Open"))
            {
                DoorAnim.SetBool("Open", false);
                if (!DoorSound.isPlaying)
                    DoorSound.Play();
                LanternA.LightOff();
            }

        }
    }
    private void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject.name == "Player")
        {
            Target = obj.gameObject;
        }
    }
    private void OnTriggerStay(Collider obj)
    {
        if (obj.gameObject.name == "Player")
        {
            Target = obj.gameObject;
        }
    }
    private void OnTriggerExit()
    {
        // Any collider leaving the trigger clears the target, not just the player.
        Target = null;
    }
}
