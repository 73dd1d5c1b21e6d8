/*
 * After CameraTargetSetDelay seconds, it points the ending camera follower at CameraTarget and
 * slows its smoothing to 3 s.
 */
using UnityEngine;

public class FinalSceneScript : MonoBehaviour
{
    public EndingCameraFollower CamFollower;
    public GameObject CameraTarget;
    public float CameraTargetSetDelay;

    void Start()
    {
        Invoke("SetCamTarget", CameraTargetSetDelay);
    }

    void Update()
    {
        
    }

    void SetCamTarget() 
    {
        CamFollower.SmoothTime = 3f;
        CamFollower.TargetObj = CameraTarget;
    }
}
