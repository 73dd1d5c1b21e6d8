using UnityEngine;

public class BookThrower : MonoBehaviour
{
    public Rigidbody[] rigidbodies;
    public Vector3 forceVecotr;
    public float delaySec = 6;
    // Start is called before the first frame update
    void Start()
    {
        // Invoke finds ThrowBook by name; delaySec is in seconds.
        Invoke("ThrowBook", delaySec);
    }

    void ThrowBook()
    {
        foreach (var item in rigidbodies)
        {
            // The object is activated before the impulse because an inactive rigidbody takes no
            // force.
            item.gameObject.SetActive(true);
            item.AddForce(forceVecotr, ForceMode.Impulse);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
