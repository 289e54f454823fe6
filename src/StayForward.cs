using UnityEngine;

/// <summary>
/// Resets world rotation every frame, so the object stays upright however its parent turns.
/// </summary>
public class StayForward : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        this.transform.rotation = Quaternion.identity;
    }
}
