/*
 * Pools objects by prefab. Get reuses any inactive instance of a prefab or makes a new one under
 * this manager, so deactivating a pooled item frees it. GetEffect also records each effect with a
 * deadline. MyUpdate takes the player's position and is called from outside. It moves
 * falling-building particles along, releases finished effects and particles, and collects
 * reachable coins and juice. ClearAllFX deactivates every pooled object, empties the tracking
 * lists and undoes a camera shake in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools the game's pickups and effects. Effects go back to their pool once their particles have
/// finished; coins and juice are polled each frame once their building has fallen (onto the
/// destroyed layer) and go back to the pool when the player reaches them.
/// </summary>
public class FXManager : MonoBehaviour
{
    public static FXManager Instance { get; private set; }

    public Coin coinPrefab;
    public RampageJuice juicePrefab;
    public FallingBuildingParticle fallingBuildingPrefab;
    public GameObject rubblePrefab;
    public GameObject attackParticlePrefab;
    public GameObject attackParticleAltPrefab;
    public GameObject fountainPrefab;
    public GameObject bigExplosionPrefab;
    public GameObject carExplosionPrefab;
    public GameObject carExplosionSmallPrefab;

    public Transform shakeTarget;
    public float shakeTime = 0.3f;
    public float shakeAmount = 1f;

    /// <summary>An effect without particles goes back to its pool after this many seconds.</summary>
    public float effectLifetime = 2f;

    /// <summary>
    /// Keyed by the prefab; each list holds every instance ever made of that prefab, active or not,
    /// and nothing is ever removed, so a pool only grows.
    /// </summary>
    private readonly Dictionary<Object, List<GameObject>> pools = new Dictionary<Object, List<GameObject>>();
    private readonly List<FallingBuildingParticle> fallingParticles = new List<FallingBuildingParticle>();
    /// <summary>
    /// Each effect with the time after which it counts as finished; MyUpdate uses this only for
    /// effects without a ParticleSystem.
    /// </summary>
    private readonly List<KeyValuePair<GameObject, float>> effects = new List<KeyValuePair<GameObject, float>>();
    /// <summary>
    /// Local position of shakeTarget before the shake, put back when Shake ends or when ClearAllFX
    /// cuts it short.
    /// </summary>
    private Vector3 shakeStart;
    private bool shaking;

    void Awake()
    {
        Instance = this;
    }

    private GameObject Get(GameObject prefab)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            pools[prefab] = pool;
        }
        // Uses activeSelf, so an item counts as free only when it has itself been deactivated,
        // even if a parent of it is inactive.
        GameObject item = pool.Find(g => !g.activeSelf);
        if (item == null)
        {
            item = Instantiate(prefab, transform);
            pool.Add(item);
        }
        // Puts a reused item back under this manager, undoing any parent a caller gave it on its
        // previous use.
        item.transform.parent = transform;
        item.SetActive(true);
        return item;
    }

    private GameObject GetEffect(GameObject prefab)
    {
        GameObject effect = Get(prefab);
        ParticleSystem particles = effect.GetComponent<ParticleSystem>();
        if (particles != null)
        {
            particles.Play();
        }
        effects.Add(new KeyValuePair<GameObject, float>(effect, Time.time + effectLifetime));
        return effect;
    }

    public Coin GetMoney()
    {
        return Get(coinPrefab.gameObject).GetComponent<Coin>();
    }

    public RampageJuice GetJuice()
    {
        return Get(juicePrefab.gameObject).GetComponent<RampageJuice>();
    }

    public FallingBuildingParticle GetFallingBuildingParticles()
    {
        FallingBuildingParticle particle = Get(fallingBuildingPrefab.gameObject).GetComponent<FallingBuildingParticle>();
        // Tracked so MyUpdate can run the particle each frame and release it once it is finished.
        fallingParticles.Add(particle);
        return particle;
    }

    public GameObject GetRubble()
    {
        return Get(rubblePrefab);
    }

    /// <summary>
    /// Hand and foot attacks take the first effect, tail and mouth attacks the second.
    /// </summary>
    public GameObject GetAttackParticle(bool b)
    {
        return GetEffect(b ? attackParticlePrefab : attackParticleAltPrefab);
    }

    public GameObject GetFountain()
    {
        return GetEffect(fountainPrefab);
    }

    public GameObject GetBigExplosion()
    {
        return GetEffect(bigExplosionPrefab);
    }

    public GameObject GetCarExplosion(bool b)
    {
        return GetEffect(b ? carExplosionPrefab : carExplosionSmallPrefab);
    }

    public void ShakeCamera()
    {
        // A shake already running is neither restarted nor extended, so a call made during one is
        // dropped.
        if (!shaking)
        {
            StartCoroutine(Shake());
        }
    }

    IEnumerator Shake()
    {
        shaking = true;
        shakeStart = shakeTarget.localPosition;
        float time = 0;
        while (time < shakeTime)
        {
            time += Time.deltaTime;
            // Each frame the target jumps to a new random point within shakeAmount of its start
            // position, rather than drifting from its last offset.
            shakeTarget.localPosition = shakeStart + Random.insideUnitSphere * shakeAmount;
            yield return null;
        }
        shakeTarget.localPosition = shakeStart;
        shaking = false;
    }

    public void MyUpdate(Vector3 playerPosition)
    {
        // Walks backwards so that RemoveAt does not skip the entry after a removed one.
        for (int i = fallingParticles.Count - 1; i >= 0; i--)
        {
            fallingParticles[i].MyUpdate();
            if (fallingParticles[i].IsFinished())
            {
                fallingParticles[i].gameObject.SetActive(false);
                fallingParticles.RemoveAt(i);
            }
        }

        for (int i = effects.Count - 1; i >= 0; i--)
        {
            GameObject effect = effects[i].Key;
            ParticleSystem particles = effect.GetComponent<ParticleSystem>();
            bool finished = particles != null ? !particles.IsAlive() : Time.time > effects[i].Value;
            // An effect that a caller has already deactivated is also dropped from the list, even
            // if its particles or deadline are not done.
            if (finished || !effect.activeSelf)
            {
                effect.SetActive(false);
                effects.RemoveAt(i);
            }
        }

        CollectPickups(coinPrefab.gameObject, playerPosition);
        CollectPickups(juicePrefab.gameObject, playerPosition);
    }

    private void CollectPickups(GameObject prefab, Vector3 playerPosition)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool))
        {
            return;
        }
        foreach (GameObject item in pool)
        {
            // A pickup still parented to a standing building is skipped, however close the player
            // is.
            if (!item.activeInHierarchy || !Reachable(item.transform))
            {
                continue;
            }
            Coin coin = item.GetComponent<Coin>();
            RampageJuice juice = item.GetComponent<RampageJuice>();
            if ((coin != null && coin.IsCollected(playerPosition)) || (juice != null && juice.IsCollected(playerPosition)))
            {
                // The item stays in its pool; deactivating it and parenting it back here is enough
                // for Get to hand it out again.
                item.SetActive(false);
                item.transform.parent = transform;
            }
        }
    }

    /// <summary>
    /// A pickup can be reached once it is off its building or its building is falling.
    /// </summary>
    private bool Reachable(Transform pickup)
    {
        // The parent is this manager for an item never moved off its pool, and the destroyed layer
        // marks a building that is falling.
        return pickup.parent == transform || pickup.parent == null || pickup.parent.gameObject.layer == GameLayers.DESTROYED_LAYER;
    }

    public void ClearAllFX()
    {
        // Stopping the coroutines halts Shake partway through, so the position and flag it would
        // have reset are reset here instead.
        StopAllCoroutines();
        if (shaking)
        {
            shakeTarget.localPosition = shakeStart;
            shaking = false;
        }
        foreach (List<GameObject> pool in pools.Values)
        {
            foreach (GameObject item in pool)
            {
                item.SetActive(false);
                item.transform.parent = transform;
            }
        }
        // These lists are emptied because every object in them was just deactivated.
        fallingParticles.Clear();
        effects.Clear();
    }
}
