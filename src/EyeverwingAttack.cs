/*
 * A pooled volley of bullets. Fire launches each projectile and counts its Disabled events. Update
 * plays the shoot sound once if the first bullet is on screen. Once the count reaches the number
 * of projectiles, Update resets the bullets and returns the volley to the pool.
 */
using UnityEngine;

public class EyeverwingAttack : AVPoolable {
    [SerializeField]
    private Bullet[] projectiles;

    private int bulletsToCheckAgainst;
    private int bulletsDisabled;

    private bool fired;

    [SerializeField]
    private AudioClip shootClip;

    private bool playedSound;

    public void Fire()
    {
        foreach(Bullet bullet in projectiles)
        {
            bullet.Fire();
            // Removing before adding keeps a reused volley from subscribing twice, which would
            // count each disable twice.
            bullet.Disabled -= BulletDisabled;
            bullet.Disabled += BulletDisabled;
        }

        bulletsToCheckAgainst = projectiles.Length;
        fired = true;
        playedSound = false;
    }

    public void BulletDisabled()
    {
        bulletsDisabled++;
    }

    void Update()
    {
        if (fired)
        {
            if (!playedSound)
            {
                //Play sound if the first bullet is on screen.
                if (shootClip != null && !projectiles[0].IsOffscreen())
                {
                    AudioManager.Instance.PlaySound(shootClip);
                }
                playedSound = true;
            }

            if (bulletsDisabled >= bulletsToCheckAgainst)
            {
                fired = false;
                Reset();
                ReturnToPool();
            }
        }
    }

    /// <summary>
    /// Reactivates and resets each bullet and clears the count, so the volley is ready to fire
    /// again when it next leaves the pool.
    /// </summary>
    public void Reset()
    {
        foreach(Bullet bullet in projectiles)
        {
            bullet.gameObject.SetActive(true);
            bullet.Reset();
        }

        bulletsDisabled = 0;
    }

}
