using UnityEngine;

public class DelayedSFX : MonoBehaviour
{
    

    public AudioSource source;
    public float delay;
    // Start is called before the first frame update
    void Start()
    {
        // The delay is in seconds, counted from this object's Start.
        source.PlayDelayed(delay);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
