/*
 * Places emissive objects along a smooth curve through a set of guide transforms, and draws the
 * same curve as gizmos in the editor. At Start it makes four guide cubes if no root is assigned.
 * It then reads the root's descendants in name order, builds nodes with evenly spaced times and
 * pads both ends. Finally it samples the curve Resolution times to get light positions, each with
 * a random per-axis offset. CreateLightPath and OnDrawGizmos share mNodes and rebuild it each
 * call, so SetupSplineInterpolator must run before SetInput, and both before any GetHermiteAtTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ChristmasLightGen : MonoBehaviour
{
    [Space(20)][Header("SplineSource")]
    public GameObject SplineRoot;
    public bool StopGizmo;

    [Space(20)][Header("Spline Property")]
    [Tooltip("How many actual vertices needed to create this curve")]
    public int Resolution = 40;

    [Tooltip("Hide the guide obj when executed")]
    public bool HideOnExecute = true;

    public float GizmoRadius = 0.10f;

    //PathRandom
    public Vector2 RandRangeVals;
    /// <summary>
    /// Min (x) and max (y) of the uniform scale picked separately for each light.
    /// </summary>
    public Vector2 SizeRange;
    public GameObject EmissiveObj;
    /// <summary>
    /// Holds Resolution positions; stays empty when fewer than two guide points exist.
    /// </summary>
    private Vector3[] LightPathDatas = new Vector3[0];

    [HideInInspector]
    public bool IsPlayingFootstep;


    /// <summary>
    /// Curve nodes in time order. After SetInput the first and last entries are repeated, so four
    /// guides give six nodes with times 0, 0, 1/3, 2/3, 1, 1.
    /// </summary>
    private List<SplineNode> mNodes = new List<SplineNode>();


    #region MonoBehaviour
    void Awake()
    {
        Reset();
    }

    void Start()
    {
        // Order matters: the guide root must exist before the path is read, and the path array
        // must be filled before lights are made.
        SetupGuideComp();
        CreateLightPath();
        CreateLights();
        if (HideOnExecute)
        {
            DisableTransforms();
        }
    }
    #endregion MonoBehaviour

    private void CreateLightPath()
    {
        Transform[] trans = GetTransforms();
        if (trans.Length < 2)
        {
            return;
        }
        SetupSplineInterpolator(trans);
        SetInput();
        LightPathDatas = new Vector3[Resolution];
        // The first light sits at the first guide, not at a curve sample. Each pass stores the
        // previous point and then advances, so with Resolution 4 lights go at u = 0, 0.25, 0.5 and
        // 0.75, and the sample at u = 1 is computed but never stored.
        Vector3 PreVec = trans[0].position;
        for (int i = 1; i <= Resolution; i++)
        {
            float u = (float)i / Resolution;
            Vector3 val = GetHermiteAtTime(u);
            Vector3 NewRand = new Vector3(UnityEngine.Random.Range(RandRangeVals.x, RandRangeVals.y), UnityEngine.Random.Range(RandRangeVals.x, RandRangeVals.y), UnityEngine.Random.Range(RandRangeVals.x, RandRangeVals.y));
            LightPathDatas[i - 1] = PreVec + NewRand;
            PreVec = val;
        }
    }

    private void CreateLights()
    {
        // Makes no light if CreateLightPath returned early and left the array empty.
        foreach (Vector3 LightPos in LightPathDatas)
        {
            GameObject NewLight = Instantiate(EmissiveObj, LightPos, Quaternion.identity);
            float Size = UnityEngine.Random.Range(SizeRange.x, SizeRange.y);
            NewLight.transform.localScale = new Vector3(Size, Size, Size);
            // Setting the parent keeps the light's world position, so it stays where it was
            // spawned.
            NewLight.transform.parent = gameObject.transform;
        }

    }

    void SetupGuideComp()
    {
        if (!SplineRoot)
        {
            SplineRoot = new GameObject();
            SplineRoot.transform.parent = this.transform;
            SplineRoot.name = "SplineRoot";
            for (int i = 0; i < 4; i++)
            {
                GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
                go.transform.parent = SplineRoot.transform;
                // Guides step 4 units along x from this object and alternate y between 0 and 4 ((i
                // % 2) * 2, doubled). y and z are not offset by this object's position.
                go.transform.position = new Vector3(this.transform.position.x + (4 * i), (2 * (i % 2 * 2)), 0);
                go.transform.localScale = new Vector3(1f, 1f, 1f);
                go.name = "P" + i;
            }
        }
    }

    void OnDestroy()
    {
        if (!SplineRoot)
        {
            return;
        }
        // Guide children with a mesh are removed one by one before the root itself.
        MeshFilter[] m = SplineRoot.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter g in m)
        {
            DestroyImmediate(g.gameObject);
        }
        DestroyImmediate(SplineRoot);

    }

    void SetupSplineInterpolator(Transform[] trans)
    {
        int numTransforms = trans.Length;
        Reset();
        // Times are spaced evenly from 0 to 1 regardless of distance, so three guides get 0, 0.5
        // and 1. Every node gets ease (0, 1), which Ease turns into a plain linear mapping.
        float tInc = 1f / (numTransforms - 1);
        for (int idx = 0; idx < numTransforms; ++idx)
        {
            AddPoint(trans[idx].position, trans[idx].rotation, tInc * idx, new Vector2(0.0f, 1.0f));
        }
    }

    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset;
    /// here it only clears the node list.
    /// </summary>
    void Reset()
    {
        mNodes.Clear();
    }

    void AddPoint(Vector3 pos, Quaternion quat, float timeInSeconds, Vector2 easeInOut)
    {
        mNodes.Add(new SplineNode(pos, quat, timeInSeconds, easeInOut));
    }

    // Add this two points to touch the actual edge of the list of the given transform
    void SetInput()
    {
        if (mNodes.Count < 2)
        {
            throw new Exception("Invalid number of points");
        }
        // Inserts the same node object, not a copy, so the end tangents come from a neighbour
        // equal to the end point itself.
        mNodes.Insert(0, mNodes[0]);
        mNodes.Add(mNodes[mNodes.Count - 1]);
    }

    // Disable in play mode
    void DisableTransforms()
    {
        if (Application.isPlaying && SplineRoot != null)
        {
            SplineRoot.SetActive(false);
        }
    }

    Transform[] GetTransforms()
    {
        if (SplineRoot != null)
        {
            List<Component> lc = new List<Component>(SplineRoot.GetComponentsInChildren(typeof(Transform)));
            List<Transform> lt = lc.ConvertAll(c => (Transform)c);
            lt.Remove(SplineRoot.transform);
            // Order follows name comparison, not hierarchy order, so P10 sorts before P2. All
            // descendants are included, not only direct children.
            lt.Sort((a, b) => a.name.CompareTo(b.name));
            return lt.ToArray();
        }
        return null;
    }

    // Ease function takes segment percentage and factors in the ease in and ease out
    float Ease(float t, float k1, float k2)
    {
        // s equals f at t = 1, so dividing by it maps the segment end to 1. With k1 = 0 and k2 =
        // 1, s = 1 and the middle branch gives f = t; the first branch, which divides by k1, is
        // never reached for t >= 0.
        float s = k1 * 2 / Mathf.PI + (k2 - k1) + ((1 - k2) * 2) / Mathf.PI;
        float f;
        if (t < k1)
        {
            f = k1 * 2 / Mathf.PI * (Mathf.Sin(t / k1 * Mathf.PI / 2 - Mathf.PI / 2) + 1);
        }
        else if (t < k2)
        {
            f = 2 * k1 / Mathf.PI + (t - k1);
        }
        else
        {
            f = 2 * k1 / Mathf.PI + (k2 - k1) + (1 - k2) * 2 / Mathf.PI * Mathf.Sin((t - k2) / (1 - k2) * Mathf.PI / 2);
        }
        return f / s;
    }

    /// <summary>
    /// Needs nodes idxFirstPoint - 1 through idxFirstPoint + 2, which the padded ends supply. t = 0
    /// returns P1 and t = 1 returns P2, with tangents taken from the neighbours on either side.
    /// </summary>
    Vector3 GetHermiteInternal(int idxFirstPoint, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;

        Vector3 P0 = mNodes[idxFirstPoint - 1].Point;
        Vector3 P1 = mNodes[idxFirstPoint].Point;
        Vector3 P2 = mNodes[idxFirstPoint + 1].Point;
        Vector3 P3 = mNodes[idxFirstPoint + 2].Point;

        float tension = 0.5f; // 0.5 equivalent to Catmull-Rom
        Vector3 T1 = tension * (P2 - P0);
        Vector3 T2 = tension * (P3 - P1);

        float Blend1 = 2 * t3 - 3 * t2 + 1;
        float Blend2 = -2 * t3 + 3 * t2;
        float Blend3 = t3 - 2 * t2 + t;
        float Blend4 = t3 - t2;

        return Blend1 * P1 + Blend2 * P2 + Blend3 * T1 + Blend4 * T2;
    }

    Vector3 GetHermiteAtTime(float timeParam)
    {
        // The last real node has time 1, so u = 1 or beyond returns the final guide position
        // directly.
        if (timeParam >= mNodes[mNodes.Count - 2].Time)
        {
            return mNodes[mNodes.Count - 2].Point;
        }
        // Finds the first node later than timeParam; the segment starts at the node before it.
        // Take four guides and u = 0.5: nodes 1 and 2 (times 0, 1/3) fail and node 3 (2/3) stops
        // the scan. The segment then starts at node 2 with local t = (0.5 - 1/3) / (1/3) = 0.5.
        int idx = 1; // Skips first dummy point
        for (; idx < mNodes.Count - 2; ++idx)
        {
            if (mNodes[idx].Time > timeParam)
            {
                break;
            }
        }
        int idxFirstControlPoint = idx - 1;
        float t = (timeParam - mNodes[idxFirstControlPoint].Time) /
            (mNodes[idxFirstControlPoint + 1].Time - mNodes[idxFirstControlPoint].Time);

        t = Ease(t, mNodes[idxFirstControlPoint].EaseIO.x, mNodes[idxFirstControlPoint].EaseIO.y);
        return GetHermiteInternal(idxFirstControlPoint, t);
    }

    void OnDrawGizmos()
    {
        if (StopGizmo)
        {
            return;
        }
        Transform[] trans = GetTransforms();
        if (trans == null || trans.Length < 2)
        {
            return;
        }
        // Rebuilt on every gizmo draw from current guide positions, so moving a guide in the
        // editor reshapes the line.
        SetupSplineInterpolator(trans);
        SetInput();

        Vector3 PreVec = trans[0].position;
        for (int i = 1; i <= Resolution; i++)
        {
            float u = (float)i / Resolution;
            Vector3 val = GetHermiteAtTime(u);
            Gizmos.color = new Color(1f, 0f, 0f, 1f);
            Gizmos.DrawLine(PreVec, val);
            // New random offsets are drawn on each repaint, so the spheres shift between redraws
            // and do not match the lights placed at Start.
            Vector3 NewRand = new Vector3(UnityEngine.Random.Range(RandRangeVals.x, RandRangeVals.y), UnityEngine.Random.Range(RandRangeVals.x, RandRangeVals.y), UnityEngine.Random.Range(RandRangeVals.x, RandRangeVals.y));
            Gizmos.DrawWireSphere(PreVec + NewRand, GizmoRadius);
            PreVec = val;
        }
    }

    //Helper structure for Hermite curves
    internal class SplineNode
    {
        internal Vector3 Point;
        internal Quaternion Rot;
        internal float Time;
        internal Vector2 EaseIO;

        internal SplineNode(Vector3 p, Quaternion q, float t, Vector2 io)
        {
            Point = p;
            Rot = q;
            Time = t;
            EaseIO = io;
        }
    }

}
