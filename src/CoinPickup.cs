/*
 * Pickup that collects using only the base EyeverwingPickup behaviour.
 */
using UnityEngine;

public class CoinPickup : EyeverwingPickup {
    public override void Collect()
    {
        base.Collect();
    }
}
