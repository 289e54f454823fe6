/*
 * Damages whatever a meteor's trigger touches, choosing the action by the other object's layer;
 * objects on any other layer are ignored.
 */
using UnityEngine;

public class Meteor : MonoBehaviour
{
    void Start()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        switch (other.gameObject.layer)
        {
            case GameLayers.BUILDING_LAYER:
                AttackBuilding(other.gameObject);
                break;
            case GameLayers.COLLIDABLE_PROP_LAYER:
            case GameLayers.PROPS_LAYER:
                other.GetComponent<PropPiece>().Attack(true, null);
                break;
            case GameLayers.HOSTILE_VEHICLE_LAYER:
            case GameLayers.NON_HOSTILE_VEHICLE_LAYER:
                other.GetComponent<Vehicle>().BlowUpVehicle(transform.position);
                break;
        }
    }

    private BuildingPiece AttackBuilding(GameObject collider)
    {
        // Searches the object and its parents, since the collider may sit on a child; returns null
        // when no BuildingPiece is found.
        BuildingPiece hitObject = collider.gameObject.GetComponentInParent<BuildingPiece>();

        if (hitObject)
        {
            // Passing the piece's own health as damage makes one hit take all of it.
            hitObject.Attack(hitObject.health, true, false);
            return hitObject;
        }

        return null;
    }
}
