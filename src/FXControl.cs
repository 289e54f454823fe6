/*
 * Reports when the attached particle system has no live particles left.
 */
using UnityEngine;

public class FXControl : MonoBehaviour
{
    protected ParticleSystem particle;

    void Start()
    {
        particle = GetComponent<ParticleSystem>();
    }

    public virtual bool IsFinished()
    {
        if (particle == null)
        {
            // Fetched here as well, in case IsFinished runs before Start.
            particle = GetComponent<ParticleSystem>();
        }
        return !particle.IsAlive();
    }
}
