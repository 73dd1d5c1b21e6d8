/*
 * Moves the camera each physics tick toward a point above and behind the followed transform, and
 * tilts it by joystick pitch and yaw that spring back when the stick is released. FrontVector is
 * taken from Follow's forward once in Start, so later targets are viewed along that same
 * direction. LookAtObject and LookAtObjectAndComeback swap Follow and restart the Smooth ramp. The
 * second also sets IsForceAnimatingCam and schedules ResetCameraFollow, which returns Follow to
 * GlobalGameCharacter.CameraTarget and ramps again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviourHelper
{
    
    public float DistanceAway;
    public float DistanceUp;
    public float LeftOffset;
    public float RightOffset;
    public float Smooth;
    public Transform Follow;
    private Vector3 TargetPosition;
    private float DampingValue;
    private Coroutine RunningCoroutine;
    // The Smooth set in the inspector, read once at Start: every ramp climbs back to it.
    private float BaseSmooth;

    private Vector3 FrontVector;
    private Vector3 LookPosition;
    private Quaternion DefaultRot;

    // Use this for initialization
    void Start()
    {
        FrontVector = Follow.forward;

        DefaultRot = Quaternion.Euler(new Vector3(10,0));
        BaseSmooth = Smooth;
    }

    // Update is called once per frame
    void Update()
    {
    }

    private float camXRotValue = 0;
    private float camYRotValue = 0;

    public bool IsForceAnimatingCam;

    public MobileFreeCamJoystick mobileFreeCamJoystick;

    void FixedUpdate()
    {
        // Example: Follow at the origin facing +Z, DistanceUp 3 and DistanceAway 5 give a target
        // of (0, 3, -5).
        TargetPosition = Follow.position + Vector3.up * DistanceUp - FrontVector * DistanceAway;
        // The offsets use world axes, not the target's, so LeftOffset 1 with RightOffset 2 shifts
        // the target +1 on world X.
        TargetPosition += Vector3.left * LeftOffset + Vector3.right * RightOffset;

        // With a 0.02 fixed step and Smooth 5, each tick closes 10% of the remaining gap. While a
        // ramp holds Smooth at 0, the camera stays where it is.
        transform.position = Vector3.Lerp(transform.position, TargetPosition, Time.fixedDeltaTime * Smooth);

        if (mobileFreeCamJoystick.Pitch() > 0)
        {
            camYRotValue += mobileFreeCamJoystick.Pitch();
        }
        else if (mobileFreeCamJoystick.Pitch() < 0)
        {
            camYRotValue += mobileFreeCamJoystick.Pitch();
        }
        else
        {
            // With the stick released, the angle steps 1.6 degrees per physics tick back toward
            // zero and stops there.
            if (camYRotValue < 0)
            {
                camYRotValue = Mathf.Min(camYRotValue + 1.6f, 0);
            }
            else if (camYRotValue > 0)
                camYRotValue = Mathf.Max(camYRotValue - 1.6f, 0);
        }

        camYRotValue = Mathf.Clamp(camYRotValue, -14, 20);

        if (mobileFreeCamJoystick.Yaw() < 0)
        {
            camXRotValue += mobileFreeCamJoystick.Yaw();
        }
        else if (mobileFreeCamJoystick.Yaw() > 0)
        {
            camXRotValue += mobileFreeCamJoystick.Yaw();
        }
        else
        {
            if (camXRotValue < 0)
            {
                camXRotValue = Mathf.Min(camXRotValue + 1.6f, 0);
            }
            else if (camXRotValue > 0)
                camXRotValue = Mathf.Max(camXRotValue - 1.6f, 0);
        }

        camXRotValue = Mathf.Clamp(camXRotValue, -18, 18);

        // Pitch is negated around a 10 degree downward base, so camYRotValue 0 matches DefaultRot
        // and the upper clamp of 20 gives -10, tilting up.
        var targetRotation = Quaternion.Euler(new Vector3(-camYRotValue + 10, camXRotValue));

        // At a 0.02 step this pulls the joystick target only 0.8% toward DefaultRot, a slight bias
        // rather than a reset.
        targetRotation = Quaternion.Lerp(targetRotation, DefaultRot, Time.fixedDeltaTime * 0.4f);
        
        // The camera eases toward the target at 4.2 × fixedDeltaTime per tick, about 8% at a 0.02
        // step.
        transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.fixedDeltaTime * 4.2f);
    }

    public void LookAtObjectAndComeback(GameObject Object, float Damping, float DelayedTime)
    {
        Follow = Object.transform;
        DampingValue = Damping;
        RunningCoroutine = StartCoroutine(AnimateSmooth());
        IsForceAnimatingCam = true;
        // Invoke finds the method by its string name, so renaming ResetCameraFollow silently stops
        // the scheduled return.
        Invoke("ResetCameraFollow", DelayedTime);
    }

    public void LookAtObject(GameObject Object, float Damping)
    {
        Follow = Object.transform;
        DampingValue = Damping;
        RunningCoroutine = StartCoroutine(AnimateSmooth());
    }
    
    public void ResetCameraFollow()
    {
        // The null check lets this run even when no LookAt call has started a ramp.
        if (RunningCoroutine != null)
            StopCoroutine(RunningCoroutine);
        Follow = GlobalGameCharacter.CameraTarget.transform;
        IsForceAnimatingCam = false;
        StartCoroutine(AnimateSmooth());
    }

    /// <summary>
    /// Ramps Smooth up from 0 to its inspector value so a retarget starts slowly; DampingValue
    /// must be positive for the loop to end, e.g. 2 takes about half a second.
    /// </summary>
    IEnumerator AnimateSmooth()
    {
        var OriginalSmooth = BaseSmooth;
        Smooth = 0;
        float i = 0;
        // Mathf.Lerp clamps i at 1, so Smooth lands exactly on OriginalSmooth and the loop ends. A
        // BaseSmooth of 0 ends it at once.
        while (Smooth < OriginalSmooth)
        {
            Smooth = Mathf.Lerp(0, OriginalSmooth, i);
            // Time.deltaTime is used because the coroutine advances once per rendered frame, not
            // per physics tick.
            i += Time.deltaTime * DampingValue;
            yield return null;
        }
    }
}
