using UnityEngine;

public class PhysicsController : MonoBehaviour
{
    /// <summary>
    /// Advances physics one fixed step per rendered frame, so simulation speed follows frame rate.
    /// </summary>
    private void Update()
    {
        Physics.Simulate(Time.fixedDeltaTime);
    }
}
