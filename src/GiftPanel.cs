using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The free gift: picks its coins, adds and saves them at once, then opens the box and counts the
/// amount up on screen.
/// </summary>
public class GiftPanel : MonoBehaviour
{
    public GiftBox giftBox;
    public Text amountText;
    public int minCoins = 10;
    public int maxCoins = 30;

    public int AnimateAmount()
    {
        int amount = Random.Range(minCoins, maxCoins + 1);
        SaveData.Coins += amount;
        SaveData.SaveCoins();
        giftBox.ResetStuff();
        giftBox.Open(amount);
        StartCoroutine(CountUp(amount));
        return amount;
    }

    IEnumerator CountUp(int amount)
    {
        float shown = 0;
        while (shown < amount)
        {
            shown += amount * Time.unscaledDeltaTime;
            amountText.text = ((int)Mathf.Min(shown, amount)).ToString();
            yield return null;
        }
        amountText.text = amount.ToString();
    }
}
