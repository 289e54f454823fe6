/*
 * Emits a trail particle at this object's position and rotation every spawnPeriod seconds while
 * CanSpawn is true. Each frame it advances the active particles, deactivating any whose MyUpdate
 * returns false and moving it to the spent list. Spawn reuses and resets a spent particle before
 * instantiating a new copy of the prefab. Particles are created without a parent, so OnDestroy
 * destroys them all itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Leaves trail particles behind while CanSpawn is true (PlayerController sets it during a
/// rampage), reusing spent ones as PlayerController does for its own trail.
/// </summary>
public class TrailEmitter : MonoBehaviour
{
    public bool CanSpawn;
    public GameObject trailPrefab;
    public float spawnPeriod = 0.1f;

    private float spawnTime;
    private List<TrailParticle> activeTrails = new List<TrailParticle>();
    private List<TrailParticle> spentTrails = new List<TrailParticle>();

    void Update()
    {
        // Walks backwards so that RemoveAt does not skip the next entry.
        for (int i = activeTrails.Count - 1; i >= 0; i--)
        {
            if (!activeTrails[i].MyUpdate())
            {
                spentTrails.Add(activeTrails[i]);
                activeTrails[i].gameObject.SetActive(false);
                activeTrails.RemoveAt(i);
            }
        }

        if (CanSpawn)
        {
            // spawnTime starts at 0, so the first particle comes on the first frame CanSpawn is
            // true. Example: with a period of 0.1 and 0.03-second frames, a particle spawns every
            // fourth frame.
            spawnTime -= Time.deltaTime;
            if (spawnTime <= 0)
            {
                spawnTime = spawnPeriod;
                Spawn();
            }
        }
    }

    private void Spawn()
    {
        TrailParticle particle;
        if (spentTrails.Count > 0)
        {
            particle = spentTrails[0];
            spentTrails.RemoveAt(0);
            particle.gameObject.SetActive(true);
            particle.Reset();
        }
        else
        {
            particle = Instantiate(trailPrefab).GetComponent<TrailParticle>();
        }
        particle.transform.position = transform.position;
        particle.transform.rotation = transform.rotation;
        activeTrails.Add(particle);
    }

    void OnDestroy()
    {
        foreach (TrailParticle p in activeTrails)
        {
            // Particles already destroyed compare equal to null in Unity and are skipped.
            if (p != null)
            {
                Destroy(p.gameObject);
            }
        }
        foreach (TrailParticle p in spentTrails)
        {
            if (p != null)
            {
                Destroy(p.gameObject);
            }
        }
    }
}
