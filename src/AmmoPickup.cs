/// <summary>
/// The pickup that raises the shooting level: EyeverwingPlayerCollisions levels up EyeverwingShoot
/// when the collected pickup is one of these.
/// </summary>
public class AmmoPickup : EyeverwingPickup
{
}
