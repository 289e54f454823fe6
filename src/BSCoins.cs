/*
 * Turns a coin reward into a saved total plus an animation. The coins are added to SaveData at
 * once, then one icon per coin flies to the score icon and the on-screen counter ticks up as each
 * lands.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BSCoins : MonoBehaviour
{
	[SerializeField]
	private TMP_Text coinText = default;

	[SerializeField]
	private Image coinImage = default;

	[SerializeField]
	private Image coinScoreImage = default;

	[SerializeField]
	private Smack smack = default;

	int currentCoin = 0;

	void Start()
	{
		smack.Coin += CollectCoin;
	}

	void Update()
	{

	}

	public void CollectCoin(int coins)
	{
		SaveData.Coins += coins;
		StartCoroutine(Coin(coins));
	}

	IEnumerator Coin(int coins)
	{
		// Clones start 0.1 s apart and each flies for 0.3 s, so 3 coins land at about 0.3, 0.4 and
		// 0.5 s.
		for (int i = 0; i < coins; i++)
		{
			Image clone = Instantiate(coinImage, coinImage.transform.parent);
			StartCoroutine(CoinLerp(clone));
			yield return new WaitForSeconds(.1f);
		}


	}

	IEnumerator CoinLerp(Image coin)
	{
		Vector2 startPos = Vector2.zero;
		coin.rectTransform.localPosition = startPos;
		coin.gameObject.SetActive(true);
		Vector3 coinPos = coin.transform.position;
		Vector3 endPos = coinScoreImage.transform.position;

		float t = 0;
		float timeAllowed = 0.3f;

		while (t < timeAllowed)
		{
			t += Time.deltaTime;
			coin.transform.position = Vector3.Slerp(coinPos, endPos, t / timeAllowed);

			yield return null;
		}

		// Counts only coins animated by this component since it started, not the saved total.
		currentCoin++;
		coinText.text = ": " + currentCoin;
		BSAudio.PlayCoin();
		coin.gameObject.SetActive(false);
		Destroy(coin.gameObject);
	}
}
