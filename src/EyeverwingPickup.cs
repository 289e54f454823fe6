/*
 * Moves a pickup steadily along world +Z and destroys it once its collider bounds leave the main
 * camera's view. When collected, it hides itself, plays its particle effect and destroys itself
 * after the effect's duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Renderer))]
public class EyeverwingPickup : MonoBehaviour
{
    private Plane[] planes;
    private Collider objCollider;
    private Renderer objRender;
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private ParticleSystem pickupEffect;


    private void Awake()
    {
        // The frustum is captured once here, so every later check uses the camera's pose at Awake.
        planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        objCollider = GetComponent<Collider>();
        objRender = GetComponent<Renderer>();
    }

    private void Update()
    {
        transform.position += Vector3.forward * moveSpeed * Time.deltaTime;
        if (CheckIfOffscreen())
        {
            Destroy(gameObject);
        }
    }

    private bool CheckIfOffscreen()
    {
        // TestPlanesAABB is true for bounds inside or crossing the frustum, so a partly visible
        // pickup survives; only bounds fully outside count as offscreen.
        return !(GeometryUtility.TestPlanesAABB(planes, objCollider.bounds));
    }

    /// <summary>
    /// 拾取立即消失，只留个特效。
    /// </summary>
    public virtual void Collect()
    {
        Debug.Log("COLLECTED PICKUP");
        objRender.enabled = false;
        // Disabling the collider keeps the player from collecting it again while the effect plays.
        objCollider.enabled = false;
        pickupEffect.Play();
        StartCoroutine(WaitForEffectEnd());
    }

    private IEnumerator WaitForEffectEnd()
    {
        yield return new WaitForSeconds(pickupEffect.main.duration);

        Destroy(gameObject);
    }
}
