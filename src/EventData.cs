/*
 * Maps world positions onto a square grid of 40-unit cells and looks up event entries for the cell
 * a position falls in. The lookups read the EventInfos of a scene object found by name, one object
 * for puzzles and one for other events. They report the first entry in that cell still waiting to
 * happen. The reverse helpers turn a cell back into its world centre and a square area around it.
 */
using UnityEngine;

[System.Serializable]
public class EventInfo
{
    public WorldCoordinate Coord;
    public MapState State;
}

public class EventData : MonoBehaviourHelper
{
    public static float MapStaticSize = 40.0f;


    public EventInfo[] EventInfos;

    public static int GetPuzzleID(Vector3 Position)
    {
        WorldCoordinate coord = new WorldCoordinate();
        //パズルのイベントを確認する用です
        coord.x = (int)Mathf.Floor((Position.x + MapStaticSize * 0.5f) / MapStaticSize);
        coord.z = (int)Mathf.Floor((Position.z + MapStaticSize * 0.5f) / MapStaticSize);
        EventInfo[] infos = GameObject.Find("PuzzleData").GetComponent<EventData>().EventInfos;
        for (int i = 0; i < infos.Length; i++)
        {
            if (infos[i].Coord.Equal(coord) && infos[i].State == MapState.BeforeEvent)
            {
                return i;
            }
        }
        // Returns an array index, or -1 when no entry in that cell is still BeforeEvent.
        return -1;
    }

    public static int GetEventID(Vector3 Position)
    {
        WorldCoordinate coord = new WorldCoordinate();
        //自分が今いるWorldGridをはじき出す
        coord.x = (int)Mathf.Floor((Position.x + MapStaticSize * 0.5f) / MapStaticSize);
        coord.z = (int)Mathf.Floor((Position.z + MapStaticSize * 0.5f) / MapStaticSize);

        EventInfo[] infos = GameObject.Find("EventData").GetComponent<EventData>().EventInfos;
        for (int i = 0; i < infos.Length; i++)
        {
            if (infos[i].Coord.Equal(coord) && infos[i].State == MapState.BeforeEvent)
            {
                return i;
            }
        }
        return -1;
    }

    public static Vector3 GetEventWorldPosition(WorldCoordinate Coord)
    {
        Vector3 position = new Vector3();
        position.x = Coord.x * MapStaticSize;
        position.y = 0.0f;
        position.z = Coord.z * MapStaticSize;
        return position;
    }

    public static PlaceBound GetEventPlaceBound(WorldCoordinate Coord, float AreaRatio)
    {
        PlaceBound bound = new PlaceBound();
        Vector3 pos = GetEventWorldPosition(Coord);

        Vector3 min = new Vector3(pos.x - MapStaticSize * AreaRatio, 0.0f, pos.z - MapStaticSize * AreaRatio);
        Vector3 max = new Vector3(pos.x + MapStaticSize * AreaRatio, 0.0f, pos.z + MapStaticSize * AreaRatio);
        bound.min = min;
        bound.max = max;
        return bound;
    }
}
