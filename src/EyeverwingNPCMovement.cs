/*
 * Moves an NPC along its local forward axis at moveSpeed plus moveSpeedPowerup per second while
 * Active. When its local z drops below offscreenz, it deactivates and raises OnBecameInactive,
 * which EnemyPoolable uses to return the NPC to its pool.
 */
using UnityEngine;
using System;

public class EyeverwingNPCMovement : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed;

    [SerializeField]
    private float offscreenz;

    public Action OnBecameInactive;

    private float moveSpeedPowerup;

    private bool active = true;

    public bool Active
    {
        get { return active; }
        set { active = value; }
    }

    public float MoveSpeed
    {
        get { return moveSpeed; }
        set { moveSpeed = value; }
    }

    public float MoveSpeedPowerup
    {
        get { return moveSpeedPowerup; }
        set { moveSpeedPowerup = value; }
    }

    // Update is called once per frame
    void Update()
    {
        if (active)
        {
            transform.Translate(Vector3.forward * (moveSpeed + moveSpeedPowerup) * Time.deltaTime);

            // Active is cleared before the event fires, so the event is raised once per activation
            // until something sets Active true again, as EnemyPoolable.SpawnedFromPool does.
            if (transform.localPosition.z < offscreenz)
            {
                active = false;
                if (OnBecameInactive != null)
                {
                    OnBecameInactive();
                }
            }
        }
    }
}
