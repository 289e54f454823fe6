using UnityEngine;

public class PhysicsController : MonoBehaviour
{
    /// <summary>
    /// Advances physics one fixed step per fixed update, so simulation speed does not follow frame
    /// rate.
    /// </summary>
    private void FixedUpdate()
    {
        Physics.Simulate(Time.fixedDeltaTime);
    }
}
