using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Camera))]
public class CameraOrthoTransparencySort : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Sorts transparent objects by distance along the camera's view direction rather than from
        // the camera position.
        GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;
    }
}
