/*
 * Tracks ad consent in PlayerPrefs and works out whether the player is in the EEA or of unknown
 * location. Outside that region consent is granted automatically; inside it, the popup is shown
 * when the start menu is up, and the Yes or No buttons record the choice and notify ConsentSet
 * listeners.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using SimpleJSON;

public class AVConsentForm : Singleton<AVConsentForm> 
{
	[HideInInspector]
	public static bool HasPickedConsent
	{
		get { return PlayerPrefs.GetInt("hasPickedConsent", 0) > 0; }
		set { PlayerPrefs.SetInt("hasPickedConsent", value ? 1 : 0);}
	}

	[HideInInspector]
	public static bool PersonalisedAdsAllowed
	{
		get {return PlayerPrefs.GetInt("personalisedAdsAllowed", 0) > 0; }
		set { PlayerPrefs.SetInt("personalisedAdsAllowed", value ? 1 : 0);}
	}

	/// <summary>
	/// Stays false until a location check succeeds; AVAdColonyManager.Configure reads it to decide
	/// on GDPR options.
	/// </summary>
	public static bool isInEEAOrUnknown = false;
	bool downloadedEEALocation = false;

	public static System.Action<bool> ConsentSet;

	public Button YesButton;
	public Button NoButton;
	public GameObject Popup;

	void Awake()
	{
		StartCoroutine (PeriodicallyTryGettingEEALocation());
	}


	void Start () 
	{
		YesButton.onClick.AddListener (YesOnClick);
		NoButton.onClick.AddListener (NoOnClick);
	}

	public void Show()
	{
		Popup.SetActive (true);
	}

	public void YesOnClick()
	{
		SetPersonalisedAdsStatus (true);

		Popup.SetActive (false);
	}

	public void NoOnClick()
	{
		SetPersonalisedAdsStatus (false);
		Popup.SetActive (false);
	}

	IEnumerator PeriodicallyTryGettingEEALocation()
	{
		while(!downloadedEEALocation)
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				StartCoroutine (CheckIsInEEAOrUnknown ());
			}

			// A check is started every 30 seconds while the network is reachable, until one
			// succeeds.
			yield return new WaitForSeconds (30f);
		}
			
		yield break;
	}

	public IEnumerator CheckIsInEEAOrUnknown()
	{
		string url = "https://adservice.google.com/getconfig/pubvendors";
		WWW www = new WWW(url);
		while(!www.isDone)
		{
			yield return null;
		}

		// Failed downloads leave downloadedEEALocation false, so the loop retries.
		if(string.IsNullOrEmpty(www.error))
		{
			var downloadedString = www.text;
			var json = JSON.Parse(downloadedString);
			var jsonValue = json["is_request_in_eea_or_unknown"].AsBool;

			downloadedEEALocation = true;
			Debug.Log ("isInEEAOrUnknown downloadedString: " + downloadedString);
			Debug.Log ("isInEEAOrUnknown jsonValue: " + jsonValue);
			isInEEAOrUnknown = jsonValue;

			if(!HasPickedConsent)
			{
				// Only a player who has not answered is touched; a saved choice is never
				// overridden here.
				if(!isInEEAOrUnknown)
				{
					SetPersonalisedAdsStatus(true);
				}
				else if(MenuManager.Instance.IsStartShowing())
				{
					Show();
				}
			}
		}
	}

	public void SetPersonalisedAdsStatus(bool areAllowed)
	{
		HasPickedConsent = true;
		PersonalisedAdsAllowed = areAllowed;

		if (ConsentSet != null)
		{
			ConsentSet (areAllowed);
		}
	}
}
