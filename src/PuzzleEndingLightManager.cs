/*
 * Spawns ending lights one at a time: Start creates the first, and each collected light calls
 * SpawnLight for the next. Light n uses LightPrefabs[n] at this position plus LightPositions[n],
 * so LightPrefabs needs at least as many entries as LightPositions. With three positions, IDs run
 * from 0 to 2 and LightLastID is 2.
 */
using UnityEngine;


public class PuzzleEndingLightManager : MonoBehaviourHelper{
    public Vector3[] LightPositions;
    [HideInInspector]
    public int LightLastID;
    int LightCount;
    public GameObject[] LightPrefabs;
    
    // Use this for initialization
    void Start()
    {
        LightLastID = LightPositions.Length - 1;
        LightCount = 0;
        SpawnLight();

    }

    public void SpawnLight()
    {
        // Stops once all positions are used, for example when LightCount reaches 3 with three
        // positions.
        if(LightCount > LightPositions.Length - 1)
        {
            return;
        }
        GameObject instance = Instantiate(LightPrefabs[LightCount], this.transform.position + LightPositions[LightCount], Quaternion.identity);
        instance.GetComponent<PuzzleEndingLight>().Init(this, LightCount);
        LightCount++;
    }
}
