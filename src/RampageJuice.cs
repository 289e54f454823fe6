/*
 * Turns 180 degrees per second on each IsCollected call and counts as collected within 8 units
 * horizontally. It adds one saved rampage juice whether or not a game is running.
 */
using UnityEngine;

public class RampageJuice : MonoBehaviour 
{
    public bool spin = true;	
	public bool Collected = false;
	
	public bool IsCollected(Vector3 playerLocation) 
    {
        if (spin) transform.Rotate(new Vector3(0, (180) * Time.deltaTime, 0));

        Vector3 dist = transform.position - playerLocation;
        dist.y = 0;

        float distance = dist.magnitude;

        if (distance < 8)
        {
            SaveData.RampageJuices++;
            AudioManager.Instance.PlaySound(AudioManager.Instance.coinSound);
            return true;
        }
        return false;
	}
}
