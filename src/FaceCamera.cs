/*
 * Turns the object every frame to look at the main camera, using world down as its up direction.
 */
using UnityEngine;

public class FaceCamera : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        transform.LookAt(Camera.main.transform.position, -Vector3.up);
    }
}
