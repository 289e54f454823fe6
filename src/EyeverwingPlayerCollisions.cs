/*
 * Sorts every collision or trigger contact on the player by the other object's layer. Enemy layers
 * kill the player once, and the pickup layer collects the pickup and, for ammo pickups, raises the
 * shooting level. Death hides the player, plays an effect and a sound, stops shooting, and raises
 * OnDeath after the death effect's duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Collider))]
public class EyeverwingPlayerCollisions : MonoBehaviour
{
    /// <summary>
    /// Bits 27 and 29 are set. CheckCollision shifts 1 by the hit layer and ANDs it with this mask,
    /// so layer 29 gives a nonzero result and layer 28 gives zero.
    /// </summary>
    private int enemyLayerMask = 1 << 27 | 1 << 29;
    private int pickupLayer = 28;
    private bool isAlive = true;
    [SerializeField]
    private EyeverwingShoot playerShoot; //子弹升级

    [SerializeField]
    private GameObject disableOnDeath;
    [SerializeField]
    private EyeverwingShoot shooter;

    [SerializeField]
    private ParticleSystem deathEffect;


    public UnityAction OnDeath;

    /*获取碰撞的物体,并查看其属于哪个类型*/
    private void OnCollisionEnter(Collision collision)
    {
        CheckCollision(collision.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        CheckCollision(other.gameObject);
    }

    private void CheckCollision(GameObject hitObj)
    {
        int objLayerMask = 1 << hitObj.layer;
        if ((objLayerMask & enemyLayerMask) > 0)
        {
            HitEnemy(hitObj);
        }
        else if (hitObj.layer == pickupLayer)
        {
            HitPickup(hitObj);
        }
    }

    private void HitEnemy(GameObject obj)
    {
        if (isAlive)
        {
            // Cleared first, so further enemy contacts during the death effect do nothing.
            isAlive = false;
            disableOnDeath.SetActive(false);
            deathEffect.Play();
            AudioManager.Instance.PlaySound(AudioManager.Instance.painSound, false, 1f);
            shooter.enabled = false;
            StartCoroutine(DeathEffectOver());
        }
    }

    private IEnumerator DeathEffectOver()
    {
        yield return new WaitForSeconds(deathEffect.main.duration);
        if (OnDeath != null)
        {
            OnDeath();
        }
    }

    private void HitPickup(GameObject obj)
    {
        // Every object on the pickup layer must carry an EyeverwingPickup. The ammo check is a
        // second component lookup on the same object.
        obj.GetComponent<EyeverwingPickup>().Collect();
        if (obj.GetComponent<AmmoPickup>() != null)
        {
            playerShoot.LevelUp();
        }
    }
}
