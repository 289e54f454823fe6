/*
 * Names the physics layer numbers used in the scene and builds bit masks from them for raycasts
 * and collision checks. Each mask sets bit 1 << layer; for example, the player on layer 14 gives
 * 16384.
 */
using UnityEngine;

public class GameLayers : MonoBehaviour
{
    public const int UI_LAYER = 11;
    public const int PLAYER_LAYER = 14;
    public const int BUILDING_LAYER = 8;
    public const int GROUND_LAYER = 9;
    public const int DESTROYED_LAYER = 10;
    public const int NON_HOSTILE_VEHICLE_LAYER = 12;
    public const int HOSTILE_VEHICLE_LAYER = 13;
    public const int PROPS_LAYER = 15;
    public const int DESTROYED_PROPS_LAYER = 16;
    public const int NON_DESTRUCTABLE_PROPS_LAYER = 17;
    public const int CHARACTER_SELECT_LAYER = 19;
    public const int COLLIDABLE_PROP_LAYER = 22;

    public const int PlayerCollisionMask = 1 << PLAYER_LAYER;
    public const int BuildingCollisionMask = 1 << BUILDING_LAYER;
    public const int DestroyedBuildingCollisionMask = 1 << DESTROYED_LAYER;
    /// <summary>
    /// Combines layers 12 and 13: 4096 | 8192 = 12288.
    /// </summary>
    public const int VehicleCollisionMask = 1 << NON_HOSTILE_VEHICLE_LAYER | 1 << HOSTILE_VEHICLE_LAYER;
    public const int VehicleAndBuildingCollisionMask = VehicleCollisionMask | BuildingCollisionMask | 1 << COLLIDABLE_PROP_LAYER;
    public const int HostileVehicleCollisionMask = 1 << HOSTILE_VEHICLE_LAYER; 
    public const int NonHostileVehicleCollisionMask = 1 << NON_HOSTILE_VEHICLE_LAYER;
    public static int UIMask = 1 << UI_LAYER;
    /// <summary>
    /// Every bit is set except those for layers 11, 12 and 13, so queries hit everything except the
    /// UI layer and both vehicle layers.
    /// </summary>
    public const int AllButVehiclesMask = ~(1<<HOSTILE_VEHICLE_LAYER) & ~(1<<UI_LAYER) & ~(1<<NON_HOSTILE_VEHICLE_LAYER);

    public const int PropCollisionMask = (1<<PROPS_LAYER | 1<<COLLIDABLE_PROP_LAYER);
}
