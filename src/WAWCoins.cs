/*
 * Counts collected coins: each Coin event from the assigned Whack increases a per-session counter,
 * rewrites the text label and increments the saved total in SaveData.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WAWCoins : MonoBehaviour
{
    [SerializeField]
    private TMP_Text coinText;
    [SerializeField]
    private Whack whack;
    private int currentCoin = 0;

    void Start()
    {
        whack.Coin += CollectCoin;
    }

    void Update()
    {
        
    }
    public void CollectCoin()
    {
        currentCoin++;
        coinText.text = ": " + currentCoin;
        SaveData.Coins++;
    }
}
