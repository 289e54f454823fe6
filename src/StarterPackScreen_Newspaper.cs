/*
 * Newspaper-style view of the same starter pack. It reads the shared purchase details from sps,
 * shows a tenfold "old" price and a per-frame countdown to 24 hours after the pack's start date.
 * Unlike StarterPackScreen, its button requests the purchase directly, with no video first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class StarterPackScreen_Newspaper : MonoBehaviour
{
    [SerializeField]
    private StarterPackScreen sps;
    [SerializeField]
    private TextMeshProUGUI oldPriceText;
    [SerializeField]
    private UnityEngine.UI.Text newPriceText;
    [SerializeField]
    private TextMeshProUGUI timerText;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        newPriceText.text = "Watch AD";

        string p = sps.IAPDetails.price;
        float resetPrice = 0;
        // The leading symbol is kept and the numeric part is multiplied by ten, so "$2.49" shows
        // as "$24.90"; text that cannot be parsed leaves the label unchanged.
        if (float.TryParse(p.Remove(0, 1), out resetPrice))
        {
            resetPrice *= 10;
            oldPriceText.text = p.Remove(1) + resetPrice.ToString("#,##0.00");
        }

        StartCoroutine(Countdown());
    }

    IEnumerator Countdown()
    {
        DateTime endDate = SaveData.StarterPackStartDate.AddHours(24);

        // Refreshes the hours, minutes and seconds every frame while the object is active in the
        // hierarchy.
        while (gameObject.activeInHierarchy == true)
        {
            TimeSpan ts = (endDate - DateTime.Now);
            timerText.text = (string.Format("{0}:{1}:{2}", ts.Hours.ToString("##00"), ts.Minutes.ToString("##00"), ts.Seconds.ToString("##00")));
            yield return null;
        }
    }

    public void StarterPack_OnClick()
    {
        PluginInterface.BillingInstance.RequestPurchase(sps.IAPDetails);
    }


}
