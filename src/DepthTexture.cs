/*
 * Makes the attached camera render a depth texture, also while in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DepthTexture : MonoBehaviour
{
    Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
        cam.depthTextureMode = DepthTextureMode.Depth;
    }
}
