/*
 * Links one enemy's NPCHealth and movement. PowerUp sets the bonus health and speed, then refills
 * health so the bonus counts at once. The health bar is reparented when HealthBarCanvasTransform
 * is set, shown and hidden with the enemy, and filled each frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ties an enemy's health and movement to the spawner's powerups, and shows its health bar on the
/// spawner's health bar canvas.
/// </summary>
public class NPCManager : MonoBehaviour
{
    public NPCHealth health;
    public EyeverwingNPCMovement movement;
    public Image healthBar;

    private Transform healthBarCanvasTransform;

    public Transform HealthBarCanvasTransform
    {
        get { return healthBarCanvasTransform; }
        set
        {
            healthBarCanvasTransform = value;
            if (healthBar != null)
            {
                // Assigning transform.parent keeps the bar's world position.
                healthBar.transform.parent = value;
            }
        }
    }

    public void PowerUp(float hpPowerup, float speedPowerup)
    {
        health.bonusHealth = hpPowerup;
        health.ResetHealth();
        movement.MoveSpeedPowerup = speedPowerup;
    }

    void OnEnable()
    {
        if (healthBar != null)
        {
            healthBar.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (healthBar != null)
        {
            healthBar.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (healthBar != null)
        {
            // Example: 2 health with maxHealth 1 and bonusHealth 3 fills half the bar.
            healthBar.fillAmount = health.Health / (health.maxHealth + health.bonusHealth);
        }
    }
}
