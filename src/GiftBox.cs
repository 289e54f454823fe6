/*
 * Plays a gift-box burst with a reusable pool of coin objects. Open hides the box, starts the Open
 * animation and the explosion, then turns on and flings one pooled coin per coin awarded. Update
 * hides the explosion when that animation ends, and ResetStuff restores the closed box.
 */
using System.Collections.Generic;
using UnityEngine;

public class GiftBox : MonoBehaviour {

	public GameObject box;
	public GameObject boxExplode;
	public Animator boxAnimator;

	public GameObject coinPrefab;
	public List<GameObject> coins = new List<GameObject>();

	void Start () {
		boxExplode.SetActive(false);
	}

	public void ResetStuff(){
		for (int i=0; i<coins.Count; i++) {
			coins [i].SetActive (false);
		}
		box.SetActive (true);
	
		boxExplode.SetActive (false);
	}

	public void Open(int coins){
		SpawnCoins (coins);
	}

	private void SpawnCoins(int amount){
		boxExplode.SetActive (true);
		boxAnimator.Play ("Open");
		box.SetActive (false);
		for (int i=0; i<coins.Count; i++) {
			coins [i].SetActive (false);
		}
		// The pool only grows, and existing coins are reused first. Asking for 5 coins with 3
		// pooled adds 2.
		for (int i=coins.Count; i<amount; i++) {
			coins.Add (Instantiate (coinPrefab));
			coins [i].transform.parent = transform;
		}
		for (int i = 0; i < amount; i++) {
			coins [i].SetActive (true);
			coins [i].transform.localPosition = new Vector3 (0, 1, 0);
			float force = 500;
			// Every coin restarts at local height 1 and gets 650 upward force, ±500 sideways and
			// random spin.
			coins [i].GetComponent<Rigidbody> ().AddForce (Random.Range (-force, force), force * 1.3f, Random.Range (-force, force));
			coins [i].GetComponent<Rigidbody> ().AddTorque (new Vector3 (Random.Range (-force, force), Random.Range (-force, force), Random.Range (-force, force)));
		}
	}
	
	void Update () {
		if (boxAnimator.gameObject.activeSelf) {
			if(boxAnimator.GetCurrentAnimatorStateInfo(0).IsName("Open")){
				// normalizedTime reaches 1 when the first loop of Open finishes.
				if (boxAnimator.GetCurrentAnimatorStateInfo (0).normalizedTime >= 1) {
					boxExplode.SetActive (false);
				}
			}
		}
	}
}
