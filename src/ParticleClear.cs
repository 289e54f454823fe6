/*
 * Clears leftover particles whenever the object is enabled, using the system cached in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleClear : MonoBehaviour
{
    private ParticleSystem parts;

    private void Awake()
    {
        parts = GetComponent<ParticleSystem>();
    }

    private void OnEnable()
    {
        parts.Clear();
    }
}
