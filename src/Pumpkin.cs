/*
 * A collectible that turns 180 degrees per second on each IsCollected call. It is taken when the
 * player is within 8 units horizontally, and in game it adds 100000 rampage value and one pumpkin.
 */
using UnityEngine;

public class Pumpkin : MonoBehaviour 
{	
    public bool spin = true;
	
	public bool Collected = false;

	public bool IsCollected(Vector3 playerLocation)
    {
        if (spin) transform.Rotate(new Vector3(0, (180)*Time.deltaTime, 0));

		Vector3 dist = transform.position - playerLocation;
		dist.y = 0;
		
		float distance = dist.magnitude;
		
		if(distance < 8)
		{
			if (MenuManager.Instance.IsInGame())
			{
				GameData.rampageValue += 100000;
				GameData.pumpkinScore++;
			}
			AudioManager.Instance.PlaySound(AudioManager.Instance.coinSound);
			return true;
		}
		return false;
	}


}
