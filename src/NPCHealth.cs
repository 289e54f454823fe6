/*
 * Tracks an enemy's health, which drops through the Shootable's Hit event that Awake subscribes
 * to. OnEnable refills health to maxHealth plus bonusHealth, so a pooled enemy comes back full.
 * When health first reaches zero or below, Die plays the death effect, adds the score, drops a
 * pickup and returns the object to its pool or else deactivates it.
 */
using UnityEngine;

/// <summary>
/// Health of a Shootable enemy. At zero it plays its death effect, scores, may drop a pickup and
/// goes back to its pool.
/// </summary>
public class NPCHealth : MonoBehaviour
{
    public float maxHealth = 1f;
    public int scoreValue = 1;
    public float bonusHealth;

    private float health;

    public float Health
    {
        get { return health; }
    }

    void Awake()
    {
        GetComponent<Shootable>().Hit += TakeDamage;
    }

    void OnEnable()
    {
        ResetHealth();
    }

    public void ResetHealth()
    {
        health = maxHealth + bonusHealth;
    }

    public void TakeDamage(float damage)
    {
        // Hits after death are ignored, so Die runs only once per life even when several hits
        // land.
        if (health <= 0)
        {
            return;
        }
        health -= damage;
        if (health <= 0)
        {
            Die();
        }
    }

    private void Die()
    {
        EnemyPoolable poolable = GetComponent<EnemyPoolable>();
        if (poolable != null)
        {
            poolable.PlayDeathEffect();
        }
        EyeverwingScore score = FindObjectOfType<EyeverwingScore>();
        if (score != null)
        {
            score.ScorePoint(scoreValue);
        }
        PickupDropper dropper = GetComponent<PickupDropper>();
        if (dropper != null)
        {
            dropper.DropPickup();
        }
        if (poolable != null)
        {
            poolable.ReturnToPool();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
