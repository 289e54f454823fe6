/*
 * Presents a starter pack that bundles three characters. Awake stores the instance in a static
 * field. SetUpIAP finds the pack's purchase details and attaches the unlock handler, and that
 * setup is one of the conditions StarterDealActive checks. While enabled, the screen hides other
 * menu objects, shows an inflated "old" price, counts down to 24 hours after the pack started,
 * spawns three preview models and starts a background colour change on the character select
 * screen. OnDisable restores the hidden objects and removes the models.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class StarterPackScreen : MonoBehaviour
{
	public static StarterPackScreen Manager;

	[Header("IAPs")]
	public string char1UnlockReferenceName;
	public string char2UnlockReferenceName;
	public string char3UnlockReferenceName;
	public string unlockReferenceName;
	public string purchaseReferenceName;
	public PluginInterface.AVIAP IAPDetails;

	[Header("Other")]
	[SerializeField]
	KensCharacterSelectScreen charSelect;
	[SerializeField]
	GameObject[] thingsToDisable;
	[SerializeField]
	GameObject[] monsters;

	private float oldPrice = -1;
	private float newPrice = -1;

	public bool SetUpStartPackIAP
	{
		get;
		private set;
	}

	void Awake()
	{
		Manager = this;
	}

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
	public bool StarterDealActive()
	{
		// The deal is live only when all of these hold: at least one of the three characters is
		// still locked, no more than 24 hours have passed on the starter pack timer, the purchase
		// has been set up, and the required delay in seconds has been reached.
		return ((!SaveData.CharacterUnlocked(char1UnlockReferenceName) || !SaveData.CharacterUnlocked(char2UnlockReferenceName) || !SaveData.CharacterUnlocked(char3UnlockReferenceName)) && SaveData.StarterPackTimer.TotalHours <= 24d && SetUpStartPackIAP && SaveData.SecondsToShowStarterPack >= SaveData.StarterPackDelaySeconds);
	}
	public void SetUpIAP()
	{
		if (IAPDetails == null)
		{
			for (int i = 0; i < IAPs.InAppPurchases.Length; i++)
			{

				if (IAPs.InAppPurchases[i].androidSKU.Equals(IAPDetails.androidSKU))
				{
					IAPDetails = IAPs.InAppPurchases[i];
				}
			}
		}
		// Each successful call adds another subscription, so the unlock handler runs once for
		// every time setup has been called.
		if (IAPDetails != null)
		{
			IAPDetails.onPurchase += InAppBoughtFunction;
			SetUpStartPackIAP = true;
		}
		else
		{
			UnityEngine.Debug.Log("AV IAP No IAP for Starter Pack");
		}

	}

	void InAppBoughtFunction()
	{
		// All three characters are unlocked first, then a bought-character screen is requested for
		// each in turn.
		SaveData.UnlockCharacter(char1UnlockReferenceName);
		SaveData.UnlockCharacter(char2UnlockReferenceName);
		SaveData.UnlockCharacter(char3UnlockReferenceName);
		MenuManager.Instance.ShowBoughtCharacterScreen(char1UnlockReferenceName, false);
		MenuManager.Instance.ShowBoughtCharacterScreen(char2UnlockReferenceName, false);
		MenuManager.Instance.ShowBoughtCharacterScreen(char3UnlockReferenceName, false);

	}

	IEnumerator Countdown()
	{
		// Each frame shows the time left before the 24-hour deadline as two-digit fields, for
		// example 5 h 3 m 9 s as 05:03:09; the Hours field does not include whole days.
		DateTime endDate = SaveData.StarterPackStartDate.AddHours(24);

		while (gameObject.activeInHierarchy == true)
		{
			TimeSpan ts = (endDate - DateTime.Now);
			countdownText.text = (string.Format("{0}:{1}:{2}", ts.Hours.ToString("##00"), ts.Minutes.ToString("##00"), ts.Seconds.ToString("##00")));
			yield return null;
		}
	}
	public void BuyOnClick()
	{
		// The purchase request only runs from the video callback, after the video has been
		// watched.
		CytarenSdk.PlayVideo(() =>
		{
			PluginInterface.BillingInstance.RequestPurchase(IAPDetails);
		});
	}
	[SerializeField] private TextMeshProUGUI oldPriceText;
	[SerializeField] private UnityEngine.UI.Text newPriceText;
	[SerializeField] private Transform characterHolder;
	[SerializeField] private TextMeshProUGUI countdownText;

	private void OnEnable()
	{
		if (thingsToDisable.Length > 0)
		{
			foreach (GameObject go in thingsToDisable)
			{
				go.SetActive(false);
			}
		}

		newPriceText.text = "看视频";

		string p = IAPDetails.price;
		float resetPrice = 0;
		// The first character is treated as the currency symbol, and the rest is parsed and
		// multiplied by ten, so "$1.99" becomes "$19.90" and "$129.99" becomes "$1,299.90". If
		// parsing fails, the old price text is left unchanged.
		if (float.TryParse(p.Remove(0, 1), out resetPrice))
		{
			resetPrice *= 10;
			oldPriceText.text = p.Remove(1) + resetPrice.ToString("#,##0.00");
		}

		StartCoroutine(Countdown());

		// Old preview models are removed first; Destroy takes effect at the end of the frame.
		foreach (Transform child in characterHolder)
		{
			GameObject.Destroy(child.gameObject);
		}
		List<GameObject> characters = new List<GameObject>();
		for (int i = 0; i < monsters.Length; i++)
		{
			characters.Add(Instantiate(monsters[i]));
		}
		foreach (GameObject character in characters)
		{
			// Each model is parented to the holder, turned 180 degrees about Y, scaled to a tenth
			// and moved to the character-select layer.
			character.transform.parent = characterHolder.transform;
			character.transform.Translate(0, -1, 0);
			character.transform.localRotation = Quaternion.Euler(0, 180, 0);
			character.transform.localScale = new Vector3(.1f, .1f, .1f);
			SetLayerRecursively(character.gameObject, GameLayers.CHARACTER_SELECT_LAYER);
		}
		// Needs at least three monsters. The first is drawn smaller and the three are spaced 2.8
		// units apart, left to right.
		characters[0].transform.localScale = new Vector3(.075f, .075f, .075f);
		characters[0].transform.localPosition = new Vector3(-2.8f, 0, 1);
		characters[1].transform.localPosition = new Vector3(0, 0, 1);
		characters[2].transform.localPosition = new Vector3(2.8f, 0, 1);

		Color newRed;
		// The character select background fades from its current colour to this orange, and the
		// transition timer restarts at zero.
		if (ColorUtility.TryParseHtmlString("#ff7a2d", out newRed))
		{
			charSelect.fromColor = charSelect.background.color;
			charSelect.targetColor = newRed;
			charSelect.colorTime = 0;
		}
	}

	private void OnDisable()
	{
		if (thingsToDisable.Length > 0)
		{
			foreach (GameObject go in thingsToDisable)
			{
				// Everything hidden on enable comes back, except the two character button groups,
				// which stay hidden.
				if (go.transform.name != "character buttons" && go.transform.name != "special character buttons")
					go.SetActive(true);
			}
		}

		foreach (Transform child in characterHolder)
		{
			if (child.gameObject != null)
			{
				GameObject.Destroy(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Sets the layer on the object and then, depth first, on every descendant.
	/// </summary>
	private void SetLayerRecursively(GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

}
