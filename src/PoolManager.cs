using UnityEngine;

/// <summary>
/// The "PuzzlePool": places one stage prefab on the cell of each stage, so Prefabs[i] belongs to
/// EventInfos[i]. The clones keep Unity's "(Clone)" names, which GameState and GhostMovement look up.
/// </summary>
public class PoolManager : MonoBehaviourHelper
{
    public GameObject[] Prefabs;

    void Start()
    {
        for (int i = 0; i < Prefabs.Length; i++)
        {
            Vector3 position = EventData.GetEventWorldPosition(GlobalPuzzleData.EventInfos[i].Coord);
            Instantiate(Prefabs[i], position, Quaternion.identity);
        }
    }
}
