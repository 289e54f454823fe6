/*
 * Serializable record for one house advert. AdvertPressed opens adURL in the browser when it
 * starts with http, case-insensitively, and otherwise hands it to AVHouseAdInterface as a store
 * app id.
 */
using UnityEngine;
using System.Globalization;

[System.Serializable]
public class AVHouseAd {

	public bool HD;
	public bool active;
	public bool defaultAd;
	public int updateTime;
	public float x;
	public float y;

	public string slotId;
	public string adURL;
	public string imageURL;
	public Texture2D image;
	public void AdvertPressed()
	{
        if (adURL.StartsWith("http", true, CultureInfo.CurrentCulture))
        {
            Application.OpenURL(adURL);
        }
        else {
            AVHouseAdInterface.OpenHouseAdUrl(adURL,slotId);    
        }
	}
}
