using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A class to which bullets can hit.
/// </summary>
[RequireComponent(typeof(NPCHealth))]
[RequireComponent(typeof(Collider))]
public class Shootable : MonoBehaviour 
{
	#region Fields
	/// <summary>
	/// The action to invoke upon being hit.
	/// </summary>
	public UnityAction<float> Hit;
	#endregion
	
	#region MonoBehaviour System

	private void OnTriggerEnter(Collider other)
	{
		CheckForBullet(other.gameObject);		
	}
	
	void OnCollisionEnter(Collision collision)
	{
		CheckForBullet(collision.gameObject);
	}


	private void CheckForBullet (GameObject obj) 
	{
		// Non-generic GetComponent with the interface type. Objects without an IProjecile
		// component are ignored.
		IProjecile projectile = obj.GetComponent(typeof(IProjecile)) as IProjecile;
		if (projectile != null) 
		{
			// Damage is reported before the projectile is told it hit, so listeners act first.
			GetHit(projectile.DamageDeals);
			projectile.Hit();
		}
	}
	#endregion
	#region Custom API
	/// <summary>
	/// Called when the object gets hit, invokes the Hit action.
	/// </summary>
	private void GetHit (float damage) 
	{
		// Hit is null when nothing subscribed, and the damage is dropped.
		if (Hit != null)
		{
			Hit(damage);	
		}
	}
	#endregion

}
