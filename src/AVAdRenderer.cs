/*
 * Shows a house advert for slotName in a child RawImage when enabled, and runs the advert's action
 * on Click.
 */
using UnityEngine;
using UnityEngine.UI;

public class AVAdRenderer : MonoBehaviour {

	public string defaultLocationAndroid;
	public string defaultLocationAmazon;
	public string defaultLocationWP8;
	public string defaultLocationW8;
	public string defaultLocationWeb;
	public string defaultLocationIos;
	public string slotName;

	public Texture Default;

	AVHouseAd advert;
	//inherited unity methods
	void Start ()
	{

	}

	void OnEnable ()
	{
		string packageName = PluginInterface.GetPackageName ();

		AVHouseAd advert = PluginInterface.HouseAdInstance.GetAdFromSlot (slotName);

		// An advert whose adURL equals this app's package name would point back at itself, so it
		// is treated like a missing one and the FallBack slot is tried.
		if (advert == null || advert.adURL.Equals(packageName)) {
			advert = PluginInterface.HouseAdInstance.GetAdFromSlot (slotName + "FallBack");
		}

		if (advert == null || advert.adURL.Equals (packageName)) {
			// The local variable shadows the field, so the field changes only here or in
			// SetAdvert; null makes Click just log.
			this.advert = null;
		} else {
			SetAdvert (advert);
		}

	}

	internal void SetAdvert(AVHouseAd advert)
	{
		Debug.Log ("Setting image " + advert.image + " , " + advert.slotId);
		this.advert = advert;
		if (advert != null && advert.image != null) {
			Debug.Log ("Setting image " + advert.image);
			GetComponentInChildren<RawImage> ().texture = advert.image;
		}
	}
		
	public void Close()
	{
		gameObject.SetActive (false);
	}



	public void Click()
	{
		Debug.Log ("Advert clicked");
		if (advert != null) {
			advert.AdvertPressed ();
		} else {
			Debug.Log ("open default Ad");
		}
	}
}
