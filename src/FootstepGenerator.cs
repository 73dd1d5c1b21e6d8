/*
 * Builds a curved trail of footprints along a Hermite spline whose control points are the children
 * of SplineRoot, then plays those footprints one at a time through a single particle system. Start
 * makes default guide cubes if no root is set, samples the curve into FootstepDatas and may hide
 * the guides. StartAnimation then walks that array with repeated Invoke calls. mNodes is shared by
 * the spline helpers and is rebuilt from the guides on every CreateFootSteps and every gizmo draw.
 * While nextDoor exists and stays closed the walk loops; once it opens, the particle system stops.
 */
using UnityEngine;
using System.Collections.Generic;


public class FootstepGenerator : MonoBehaviour
{
	[HeaderAttribute("SplineSource")] // Header 텍스트
	[Space(20)]
	public GameObject SplineRoot;


	[HeaderAttribute("Spline Property")] // Header 텍스트
	[Space(20)]
	[Tooltip("How many actual vertices needed to create this curve")] // 팁
	public int Resolution = 40;
	[Tooltip("Hide the guide obj when executed")]
	public bool HideOnExecute = true;
	public bool StopGizmo=true;

	/// <summary>
	/// Spline nodes in time order; SetInput duplicates the first and last as end control points.
	/// </summary>
	private List<SplineNode> mNodes = new List<SplineNode>();

	public ParticleSystem PS;
	/// <summary>
	/// Random forward offset range (min, max) along the walking direction.
	/// </summary>
	public Vector2 RandRangeValsX;
	/// <summary>
	/// Random sideways offset range; alternate footprints are pushed to opposite sides.
	/// </summary>
	public Vector2 RandRangeValsZ;

	/// <summary>
	/// One position and rotation per footprint, filled by CreateFootSteps; it stays null if fewer
	/// than two guides exist.
	/// </summary>
	private ParticleInfoNode[] FootstepDatas;

	public float FootstepInterval = 0.5f;
	public OpenableObject nextDoor;

	int FootstepID;
	
	[HideInInspector]
	public bool IsPlayingFootstep;


	void Awake()
	{
		Reset ();
	}

	void Start()
	{
		SetupGuideComp ();

		CreateFootSteps ();

		if (HideOnExecute) {
			DisableTransforms();
		}

		PS.Stop();
	}

	public void StartAnimation()
	{
		FootstepID = 0;
		IsPlayingFootstep = true;
		FootStep ();
	}

	void FootStep()
	{
		// An opened nextDoor ends the walk at the next step, even in the middle of the trail.
		if(nextDoor && nextDoor.IsOpen)
		{
			IsPlayingFootstep = false;
			PS.Stop();
		}

		if (!IsPlayingFootstep)
		{
			return;
		}
		PS.transform.position = FootstepDatas [FootstepID].position;
		// MainModule writes straight through to PS, but each MinMaxCurve is a struct copy, so the
		// curves are edited and then assigned back below.
		ParticleSystem.MainModule main = PS.main;
		main.startRotation3D = true;
		ParticleSystem.MinMaxCurve X = main.startRotationX;
		ParticleSystem.MinMaxCurve Y = main.startRotationY;
		ParticleSystem.MinMaxCurve Z = main.startRotationZ;
		X.mode = ParticleSystemCurveMode.Constant;
		// Particle start rotations take radians, hence the Deg2Rad conversion of the stored Euler
		// angles.
		X.constant = (FootstepDatas [FootstepID].rotation.eulerAngles.x * Mathf.Deg2Rad);
		Y.mode = ParticleSystemCurveMode.Constant;
		Y.constant = (FootstepDatas [FootstepID].rotation.eulerAngles.y * Mathf.Deg2Rad);
		Z.mode = ParticleSystemCurveMode.Constant;
		Z.constant = (FootstepDatas [FootstepID].rotation.eulerAngles.z * Mathf.Deg2Rad);
		main.startRotationX = X;
		main.startRotationY = Y;
		main.startRotationZ = Z;
		PS.Play();
		PS.Emit (1);
		PS.Stop();

		// Example: with Resolution 40 the steps run through indexes 0 to 39, FootstepInterval
		// seconds apart. After index 39 the walk restarts while nextDoor is closed, and ends if
		// nextDoor is missing or open.
		if (FootstepID < Resolution - 1) {
			FootstepID++;

			Invoke ("FootStep", FootstepInterval);
		} else {
			if (nextDoor && !nextDoor.IsOpen) {
				StartAnimation ();
			} else {
				IsPlayingFootstep = false;
			}
		}
	}


	void CreateFootSteps()
	{
		Transform[] trans = GetTransforms (); 

		// A curve needs at least two guides; with fewer, FootstepDatas is left unset.
		if (trans.Length < 2) {
			return;
		}

		
		//go through each child and setup spline node points
		SetupSplineInterpolator (trans);

		SetInput ();

		FootstepDatas = new ParticleInfoNode[Resolution];

		Vector3 lastPos = trans[0].position;

		// Each sample runs from the previous point (the first guide at the start) to the curve
		// point at time i/Resolution. For example, Resolution 40 gives times 0.025, 0.05 ... 1,
		// and the last lands exactly on the final guide.
		for (int i = 1; i <= Resolution; i++) {
			float interpTime = i * 1f / Resolution;

			Vector3 point = GetHermiteAtTime(interpTime);
			Vector3 lookDir = (point - lastPos).normalized;
			Quaternion quat = Quaternion.LookRotation (lookDir);
			Vector3 eulers = quat.eulerAngles;
			// Pitch is forced to 90 degrees so the footprint lies flat while yaw keeps the walking
			// heading.
			eulers.x = 90;

			//Determine X-dir
			Vector3 refPoint = new Vector3(lastPos.x,1,lastPos.z);
			Vector3 refDir = (refPoint - lastPos).normalized;
			// refDir points straight up or down from lastPos, so its cross with lookDir is a
			// sideways vector across the walking direction; it is not renormalised.
			Vector3 normalDir = Vector3.Cross(refDir,lookDir);
			Vector3 normalDirInv = normalDir * -1;

			Vector3 sideOffset;

			if (i % 2 == 0) {
				sideOffset = normalDir * Random.Range (RandRangeValsZ.x, RandRangeValsZ.y);
			} else {
				sideOffset = normalDirInv * Random.Range (RandRangeValsZ.x, RandRangeValsZ.y);
			}

			ParticleInfoNode node = new ParticleInfoNode();
			// The footprint is placed from the segment's start, not the new point, then pushed
			// forward and sideways by the random offsets.
			node.position = lastPos + (lookDir * Random.Range(RandRangeValsX.x,RandRangeValsX.y)) + sideOffset;
			node.rotation = Quaternion.Euler(eulers);
			FootstepDatas[i-1] = node;

			lastPos = point;

		}
	}

	void SetupGuideComp()
	{
		// Without an assigned root, four cube guides named P0 to P3 are made in a zigzag: x steps
		// by 4 from this object, y alternates 0 and 4, and z is 0.
		if (!SplineRoot)
		{
			SplineRoot = new GameObject();
			SplineRoot.transform.parent = this.transform;
			SplineRoot.name =  "SplineRoot";
			for (int i = 0; i < 4;i++)
			{
				GameObject obj = GameObject.CreatePrimitive(PrimitiveType.Cube);
				obj.transform.parent = SplineRoot.transform;
				obj.transform.position = new Vector3(this.transform.position.x + (4 * i),(2 * (i % 2) * 2),0);
				obj.transform.localScale = new Vector3(1,1,1);
				obj.name = "P" + i;

			}
		}
	}

	void OnDestroy()
	{
		if (!SplineRoot) return;

		MeshFilter[] mfl = SplineRoot.GetComponentsInChildren<MeshFilter> ();

		foreach (MeshFilter mf in mfl) {
			DestroyImmediate(mf.gameObject);
		}

		DestroyImmediate (SplineRoot);  
	}

	#region Spline Internal functions
	void SetupSplineInterpolator(Transform[] trans)
	{

		Reset ();

		float timeInSeconds;
		// Guides get evenly spaced times over 0..1; for example, four guides get 0, 1/3, 2/3 and
		// 1. Every node uses the ease pair (0,1), for which Ease returns t unchanged.
		timeInSeconds = 1f / (trans.Length - 1);
		
		for (int i = 0; i < trans.Length; i++) {
			AddPoint(trans[i].position,trans[i].rotation,timeInSeconds * i,new Vector2(0,1));
		}
	}

	void Reset()
	{
		mNodes.Clear ();
	}

	void AddPoint(Vector3 pos, Quaternion quat, float timeInSeconds, Vector2 easeInOut)
	{
		mNodes.Add (new SplineNode (pos, quat, timeInSeconds, easeInOut));
	}

	


	void SetInput()
	{
		if (mNodes.Count < 2) {
			throw new System.Exception("Invalid number of points");
		}

		//set control points by replicating first/last in list
		mNodes.Insert (0, mNodes[0]);
		mNodes.Add (mNodes[mNodes.Count-1]);
	}
	#endregion

	#region Spline Utils

	void DisableTransforms() {
		
		if (Application.isPlaying && SplineRoot != null) 
		{
			SplineRoot.SetActive(false);
		}
	}

	Transform[] GetTransforms() {
		if (SplineRoot != null)
		{
			// Collects every Transform under SplineRoot at any depth, drops the root and orders
			// the rest by name with string comparison, so P10 sorts before P2.
			List<Component> children = 
				new List<Component>(SplineRoot.GetComponentsInChildren(typeof(Transform)));
			
			List<Transform> goodies = children.ConvertAll<Transform> ( delegate(Component c) 
			                                                                  { return (Transform)c; } );
			goodies.Remove( SplineRoot.transform );	
			goodies.Sort( delegate ( Transform a, Transform b ) { 
				return a.name.CompareTo(b.name); } );	
			
			
			return goodies.ToArray();
		}
			
		return null;
	}

	#endregion

	#region math
	float Ease (float t, float k1, float k2) {
		// f is the unnormalised curve at t=1, so dividing by it maps the result back to 0..1. With
		// k1=0 and k2=1, f is 1 and the middle branch returns t.
		float f = k1*2/Mathf.PI + k2-k1 + (1-k2)*2/Mathf.PI;

		float retT;
		if (t < k1)
		{
			retT = k1*(2/Mathf.PI)*(Mathf.Sin(t/k1*Mathf.PI/2 - Mathf.PI/2) + 1);
		} else if (t < k2)
		{
			retT = 2*k1/Mathf.PI + t-k1;
		} else {
			retT = 2*k1/Mathf.PI + k2-k1 + (1-k2)*(2/Mathf.PI)*Mathf.Sin(((t-k2)/(1-k2))*Mathf.PI/2);
		}

		return retT / f;
	}

	/// <summary>
	/// put up to idxFirstPoint so that P0 = points[idxFirstPoint-1] and P3 = points[idxFirstPoint+2]
	/// </summary>
	Vector3 GetHermiteInternal(int idxFirstPoint,float t)
	{
		float t2 = t * t; 
		float t3 = t2 * t;
		
		Vector3 P0 = mNodes[idxFirstPoint-1].Point; 
		Vector3 P1 = mNodes[idxFirstPoint].Point; 
		Vector3 P2 = mNodes[idxFirstPoint+1].Point; 
		Vector3 P3 = mNodes[idxFirstPoint+2].Point;
		
		//automatic tangents
		float f = 0.5f;
		// Each tangent is half the span between its neighbours, which is why the list needs an
		// extra point on each side.
		Vector3 T1 = f * (P2-P0);
		Vector3 T2 = f * (P3-P1);
		
		float Blend1 = 2*t3 - 3*t2 + 1;
		float Blend2 = -2*t3 + 3*t2;
		float Blend3 = t3 - 2*t2 + t;
		float Blend4 = t3 - t2;
		
		// Hermite basis: t=0 gives P1 and t=1 gives P2, so consecutive segments join.
		return Blend1 * P1 + Blend2 * P2 + Blend3 * T1 + Blend4 * T2;
	}
	

	/// <summary>
	/// 0 to 1 normalized time
	/// </summary>
	Vector3 GetHermiteAtTime(float timeParam)
	{
		//we treat the first two and last two points as control points, so far timeParams < 0
		if (timeParam >= mNodes[mNodes.Count-2].Time)
		{
			// Any time at or past the last real node returns that node, so time 1 lands exactly on
			// the final guide.
			return mNodes[mNodes.Count-2].Point;
		}
		
		int idxFirstPoint = 1;
		// Finds the first node whose time is past timeParam; the node before it starts the
		// segment. With times 0,0,1/3,2/3,1,1 and timeParam 0.5, the scan stops at index 3,
		// indexOfP1 is 2, and the local t is (0.5-1/3)/(1/3)=0.5.
		for (; idxFirstPoint < mNodes.Count-2; idxFirstPoint++)
		{
			if (mNodes[idxFirstPoint].Time > timeParam)
			{
				break;
			}
		}
		
		int indexOfP1 = idxFirstPoint-1;
		//normalized time param (0 to 1)
		float t = (timeParam - mNodes[indexOfP1].Time) / (mNodes[indexOfP1+1].Time - mNodes[indexOfP1].Time);
		
		//calculate DAT EASE IN AND OUT MANG
		t = Ease (t, mNodes[indexOfP1].EaseIO.x, mNodes[indexOfP1].EaseIO.y);
		
		return GetHermiteInternal(indexOfP1,t);
	}

	#endregion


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

	internal class ParticleInfoNode
	{	
		internal Vector3 position;
		
		internal Quaternion rotation;
	
	}

	
	/// <summary>
	/// The editor preview rebuilds the same spline and offsets as CreateFootSteps: red lines trace
	/// the curve and spheres mark the footprint spots. The offsets are drawn fresh on each repaint,
	/// so the spheres shift and need not match the stored footprints.
	/// </summary>
	void OnDrawGizmos()
	{

		Transform[] trans = GetTransforms (); 
		
		if (trans == null || trans.Length < 2) {
			return;
		}

		//go through each child and setup spline node points
		SetupSplineInterpolator (trans);
		SetInput ();
				
		Vector3 lastPos = trans[0].position;

		for (int i = 1; i <= Resolution; i++) {
			float interpTime = i * 1f / Resolution;
			
			Vector3 point = GetHermiteAtTime(interpTime);
			
			// Now do fun stuff
			Gizmos.color = new Color(1f,0,0,1f);
			Gizmos.DrawLine (lastPos, point); 

			Vector3 lookDir = (point - lastPos).normalized;
			Quaternion quat = Quaternion.LookRotation (lookDir);
			Vector3 eulers = quat.eulerAngles;
			eulers.x = 90;

			//Determine X-dir
			Vector3 refPoint = new Vector3(lastPos.x,1,lastPos.z);
			Vector3 refDir = (refPoint - lastPos).normalized;
			Vector3 normalDir = Vector3.Cross(refDir,lookDir);
			Vector3 normalDirInv = normalDir * -1;

			Vector3 sideOffset;

			if (i % 2 == 0) {
				sideOffset = normalDir * Random.Range (RandRangeValsZ.x, RandRangeValsZ.y);
			} else {
				sideOffset = normalDirInv * Random.Range (RandRangeValsZ.x, RandRangeValsZ.y);
			}


			Gizmos.DrawWireSphere (lastPos + (lookDir * Random.Range(RandRangeValsX.x,RandRangeValsX.y)) + sideOffset, 0.15f);

			lastPos = point;
		}

	}
}
