/*
 * Moves the camera smoothly so that it keeps its starting X offset from TargetObj, following only
 * along X; Y and Z stay where they are.
 */
using UnityEngine;

public class EndingCameraFollower : MonoBehaviour
{
    public GameObject TargetObj;
    public float SmoothTime = 0.5f;
    Vector3 Diff;
    Vector3 targetPos;
    Vector3 vel;

    void Start()
    {
        // The offset is taken once here, so a target assigned later is followed with this same
        // offset.
        Diff = transform.position - TargetObj.transform.position;
    }

    void Update()
    {
        targetPos = TargetObj.transform.position + Diff;
        targetPos.y = transform.position.y;
        targetPos.z = transform.position.z;
        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref vel, SmoothTime);
    }
}
