/*
 * A projectile launched by Fire along its forward axis at speed, which also records its local
 * pose. Each frame it tests its collider bounds against the main camera's frustum planes, which
 * are computed once in Start. Once the bounds leave the view, Hit raises Disabled and deactivates
 * the object. Reset puts it back in the pose recorded by the last Fire, with zero velocity.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class Bullet : MonoBehaviour, IProjecile
{

    private Rigidbody body;
    private Plane[] planes;
    private Collider objCollider;

    [SerializeField] private float speed = 6;
    [SerializeField] private float damageDeals = 1f; 

    public System.Action Disabled;

    private Vector3 initialPos;
    private Quaternion initialRot;

    public float DamageDeals { get => damageDeals; set => damageDeals = value; }
    public float Speed { get => speed; set => speed = value; }

    public void Fire()
    {
        initialPos = transform.localPosition;
        initialRot = transform.localRotation;

        body.velocity = transform.forward * speed;
    }

    public void Hit()
    {
        // Listeners are notified before deactivation, so they see the bullet while it is still
        // active.
        if(Disabled != null)
        {
            Disabled();
        }

        gameObject.SetActive(false);
    }

    private void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        CheckIfOffscreen();
    }

    public void CheckIfOffscreen()
    {
        if (IsOffscreen())
        {
            Hit();
        }
    }

    public bool IsOffscreen()
    {
        // TestPlanesAABB is true while any part of the bounds lies inside the frustum. The bullet
        // counts as offscreen only once it is fully outside.
        return !GeometryUtility.TestPlanesAABB(planes, objCollider.bounds);
    }

    public void Reset()
    {
        transform.localRotation = initialRot;
        transform.localPosition = initialPos;
        body.velocity = Vector3.zero;
    }

    private void Start()
    {
        // The planes are captured once, so any later camera movement doesn't change the offscreen
        // test.
        planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
        objCollider = GetComponent<Collider>();
    }
}
