using UnityEngine;

/// <summary>
/// A pool of ground tiles, kept as the children of this object.
/// </summary>
public class GroundPool : MonoBehaviour
{
    public void DebugHideAllGeneralGround()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
