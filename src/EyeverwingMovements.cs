/*
 * While the primary mouse button is held, moves this object vertically toward the pointer's world
 * y. The target is capped at 12.5, the speed is moveSpeed units per second, and x and z do not
 * change.
 */
using UnityEngine;

public class EyeverwingMovements : MonoBehaviour {

    [SerializeField]
    private float moveSpeed = 10;

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, Mathf.Min(Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -transform.position.z)).y, 12.5f), transform.position.z), moveSpeed * Time.deltaTime);
        }
    }
}
