/*
 * Spins a coin and tests whether a player position collects it, ignoring height.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
    public bool Collected;
    public bool spin = true;
	
    /// <summary>
    /// Checks for overlap with player.
    /// </summary>
    /// <param name="playerLocation">Player location.</param>
    /// <returns>If collected.</returns>
    public bool IsCollected(Vector3 playerLocation)
    {
        // When spin is set, the coin turns 180 degrees per second of frame time each time this is
        // called.
        if (spin)
        {
            transform.Rotate(new Vector3(0, 180 * Time.deltaTime, 0));
        }

        Vector3 difference =  transform.position - playerLocation;
        // Zeroing y makes the test a horizontal circle: a coin at (3, 50, 4) is 5 from a player at
        // the origin, so it counts as collected.
        difference.y = 0;

        float distance = difference.magnitude;

        // Coins are added on every call that finds the player within range, not only the first
        // one.
        if (distance < 8)
        {
            if(GameData.CoinDoubler)
                SaveData.Coins += 2;
            else
                SaveData.Coins++;

            AudioManager.Instance.PlaySound(AudioManager.Instance.coinSound);
            return true;
        }

        return false;
    }
}
