/*
 * Keeps a moving set of obstacle rows: a countdown spawns a row at spawnZ every spawnInterval, and
 * each frame slides the active rows backward. Rows past despawnZ are hidden and parked in a spare
 * list, which later spawns reuse before instantiating. Setting Stopped freezes both spawning and
 * movement.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// While not stopped, spawns a FlappyObstacle row at a fixed interval ahead of the demon, moves the
/// rows toward it and recycles those that have passed.
/// </summary>
public class ObstacleSpawner : MonoBehaviour
{
    [SerializeField]
    private FlappyObstacle obstaclePrefab;

    [SerializeField]
    private float spawnInterval = 2f;

    // Units per 60 Hz frame, as Parallax's scrollSpeed.
    [SerializeField]
    private float scrollSpeed = 0.15f;

    [SerializeField]
    private float spawnZ = 30f;

    [SerializeField]
    private float despawnZ = -10f;

    private List<FlappyObstacle> rows = new List<FlappyObstacle>();
    private List<FlappyObstacle> spare = new List<FlappyObstacle>();
    private float timeToSpawn;

    private bool stopped = false;
    public bool Stopped { get { return stopped; } set { stopped = value; } }

    void Update()
    {
        if (Stopped)
        {
            return;
        }

        // timeToSpawn starts at zero, so the first row appears on the first frame that is not
        // stopped.
        timeToSpawn -= Time.deltaTime;
        if (timeToSpawn <= 0)
        {
            timeToSpawn = spawnInterval;
            SpawnRow();
        }

        // Walking backwards lets RemoveAt drop a row without skipping the next one.
        for (int i = rows.Count - 1; i >= 0; i--)
        {
            // The factor 60 keeps the per-frame speed at any frame rate: at 0.15 and 60 fps a row
            // moves 0.15 units a frame, 9 a second.
            rows[i].transform.Translate(Vector3.back * scrollSpeed * Time.deltaTime * 60f);
            if (rows[i].transform.localPosition.z < despawnZ)
            {
                rows[i].gameObject.SetActive(false);
                spare.Add(rows[i]);
                rows.RemoveAt(i);
            }
        }
    }

    private void SpawnRow()
    {
        FlappyObstacle row;
        if (spare.Count > 0)
        {
            row = spare[0];
            spare.RemoveAt(0);
        }
        else
        {
            row = Instantiate(obstaclePrefab, transform);
        }
        row.transform.localPosition = new Vector3(0, 0, spawnZ);
        row.gameObject.SetActive(true);
        row.Spawn();
        rows.Add(row);
    }
}
