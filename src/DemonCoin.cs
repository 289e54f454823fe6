/*
 * Counts coins the demon touches. A trigger contact with a layer-20 object collects it and hides
 * that object. Each coin raises the shown session count and the saved total by one, plays the coin
 * sound and notifies CollectCoinAction.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DemonCoin : MonoBehaviour
{
    [SerializeField]
    private Text coinText;

    private int currentCoin;
    private int coinLayer = 20;

    public Action CollectCoinAction;

	void Start () {
		
	}
	
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.layer == coinLayer)
        {
            CollectCoin();
            other.gameObject.SetActive(false);
        }
    }

    public void CollectCoin()
    {
        currentCoin += 1;
        coinText.text = ": " + currentCoin;
        SaveData.Coins += 1;
        AudioManager.Instance.PlaySound(AudioManager.Instance.coinSound);

        if(CollectCoinAction != null)
        {
            CollectCoinAction();
        }
    }
}
