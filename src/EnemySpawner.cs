/*
 * Spawns weighted random enemy waves at a shrinking interval. Start sums the spawn chances, and
 * Update counts time and calls SpawnEnemies when the interval passes. Each wave spawns from the
 * listed pools at offsets from this spawner and hands NPCManager enemies the health bar canvas and
 * current powerups. Every spawnsToPowerup waves, PowerupNPCs raises the health bonus, lowers the
 * speed value and shortens the interval.
 */
using UnityEngine;
using System;

public class EnemySpawner : MonoBehaviour
{
    [SerializeField]
    private float timeBetweenSpawns = 3;

    [Serializable]
    public class EnemySpawn
    {
        public Vector3 position;
        public EyeverwingPooling poolToSpawnFrom;
    }

    [Serializable]
    public class SpawnPosition
    {
        public float chance;
        public float timeBeforeCanSpawn;
        public EnemySpawn[] spawns;
    }

    [SerializeField]
    private SpawnPosition[] spawnPositions;

    [SerializeField]
    private Transform healthBarCanvasTransform;

    private float prevSpawnTime;

    [SerializeField]
    private float amountToPowerupHealth;
    [SerializeField]
    private float amountToPowerupSpeed;

    [SerializeField]
    private float amountToPowerupSpawnRate;

    [SerializeField]
    private int spawnsToPowerup = 10;

    private int wavesSpawned = 0;

    private float enemyHpPowerup;
    private float enemySpeedPowerup;
    private float totalSpawnChance;

    private float timePlaying;

    private float timeBetweenSpawnsMultiplier = 1f;

    private void Start()
    {
        foreach (SpawnPosition pos in spawnPositions)
        {
            totalSpawnChance += pos.chance;
        }

        // Starting at the full interval makes the first wave spawn on the first Update.
        prevSpawnTime = timeBetweenSpawns;
    }

    private SpawnPosition GetSpawnPos()
    {
        // The roll walks the list, subtracting each chance. With chances 2, 1, 1 and a roll of
        // 2.5, entry 0 fails and the roll drops to 0.5, so entry 1 is picked. Entries still within
        // their timeBeforeCanSpawn are skipped but their chance is still subtracted. If nothing
        // matches, entry 0 is used regardless of its time gate.
        float roll = UnityEngine.Random.Range(0, totalSpawnChance);

        for (int i = 0; i < spawnPositions.Length; i++)
        {
            if (spawnPositions[i].chance >= roll && timePlaying >= spawnPositions[i].timeBeforeCanSpawn)
            {
                return spawnPositions[i];
            }

            roll -= spawnPositions[i].chance;
        }

        return spawnPositions[0];
    }

    public void SpawnEnemies()
    {
        SpawnPosition pos = GetSpawnPos();

        foreach (EnemySpawn enemy in pos.spawns)
        {
            AVPoolable poolObject = enemy.poolToSpawnFrom.SpawnFromPool();

            poolObject.transform.position = enemy.position + transform.position;

            // Only pooled objects with an NPCManager get the canvas and powerups.
            NPCManager otherManager = poolObject.GetComponent<NPCManager>();

            if (otherManager != null)
            {
                otherManager.HealthBarCanvasTransform = healthBarCanvasTransform;
                otherManager.PowerUp(enemyHpPowerup, enemySpeedPowerup);
            }
        }

        wavesSpawned++;

        if(wavesSpawned >= spawnsToPowerup)
        {
            PowerupNPCs();
        }
    }

    private void PowerupNPCs()
    {
        enemyHpPowerup += amountToPowerupHealth;
        enemySpeedPowerup -= amountToPowerupSpeed;
        // The multiplier divides the base interval: base 3 with amountToPowerupSpawnRate 0.5 gives
        // 2 seconds after the first powerup.
        timeBetweenSpawnsMultiplier += amountToPowerupSpawnRate;
        wavesSpawned = 0;
    }

    private void Update()
    {
        prevSpawnTime += Time.deltaTime;
        timePlaying += Time.deltaTime;
        if (prevSpawnTime > timeBetweenSpawns / timeBetweenSpawnsMultiplier)
        {
            SpawnEnemies();
            // Resetting to zero discards any overshoot past the interval.
            prevSpawnTime = 0f;
        }
    }
}
