/// <summary>
/// The camera stick: up and down tilt the camera, left and right turn it.
/// </summary>
public class MobileFreeCamJoystick : ThirdPersonMobileControl
{
    public float Pitch()
    {
        return Vertical();
    }

    public float Yaw()
    {
        return Horizontal();
    }
}
