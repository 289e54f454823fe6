using UnityEngine;

public class Meteor : MonoBehaviour
{
    void Start()
    {

    }

    /// <summary>
    /// Only the listed layers react. Props and vehicles need their component on the collider
    /// itself, while buildings are looked up on a parent.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        switch (other.gameObject.layer)
        {
            case 8:
                BuildingPiece buildingPiece = AttackBuilding(other.gameObject);
                break;
            case 22:
            case 15:
                other.GetComponent<PropPiece>().Attack(true, null);
                break;
            case 13:
            case 12:
                other.GetComponent<Vehicle>().BlowUpVehicle(transform.position);
                break;
        }
    }

    private BuildingPiece AttackBuilding(GameObject collider)
    {
        BuildingPiece hitObject = collider.gameObject.GetComponentInParent<BuildingPiece>();

        if (hitObject)
        {
            // Damage equals the piece's current health.
            hitObject.Attack(hitObject.health, true, false);
            return hitObject;
        }

        return null;
    }
}
