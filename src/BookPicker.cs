/*
 * After delay seconds, runs a 0.2-second tween that turns attachGO to -90 degrees on X and eases
 * it to a small fixed offset from attachtoGO's position.
 */
using UnityEngine;

public class BookPicker : MonoBehaviour
{
    public GameObject attachtoGO;
    public GameObject attachGO;
    public float delay;

    bool attachOn;
    // Start is called before the first frame update
    void Start()
    {
        Invoke("StartAttaching", delay);
    }

    void StartAttaching()
    {
        LeanTween.rotateX(attachGO, -90, 0.2f);
        LeanTween.move(attachGO, attachtoGO.transform.position+new Vector3(-0.03f,0.06f,0.03f), 0.2f).setOnComplete(() => {
            // Physics is frozen and the object parented only once the move finishes, so from then
            // on it follows attachtoGO instead of falling.
            attachGO.GetComponent<Rigidbody>().useGravity = false;
            attachGO.GetComponent<Rigidbody>().isKinematic = true;
            attachGO.transform.parent = attachtoGO.transform;
        }).setEase(LeanTweenType.easeOutQuad);
    }

    // Update is called once per frame
    void Update()
    {
        
    }


}
