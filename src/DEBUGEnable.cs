using UnityEngine;

public class DEBUGEnable : MonoBehaviour
{
    public GameObject debugm1;
    public GameObject debugm2;

    /// <summary>
    /// Both objects always take the same state: shown for true, hidden for false.
    /// </summary>
    public void ToggleDebug(bool s)
    {
        debugm1.SetActive(s);
        debugm2.SetActive(s);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
