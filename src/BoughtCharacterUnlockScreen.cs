/*
 * Runs the egg-hatching reveal for a newly bought character. SetCharacter picks the id and egg
 * kind before the menu is enabled. MyEnable resets the texts, shows the plain or dragon egg and
 * mutes game sounds, and Update repeats the pre-hatch sound until the player taps. The tap opens
 * the egg once, spawns and unlocks the character and any bundled extra, and shows the play button
 * and lines after half a second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BoughtCharacterUnlockScreen : Menu 
{
	public GameObject playBtn;
	public Animator eggAnimator;
	public Animator dragonEggAnimator;

	public GameObject previousMonster;
	public GameObject previousMonster2;
	public GameController gameRoot;

	public Text tapToHatchText;

	public Animator eggHolder;


	private string currentCharacter;

	private bool openedEgg = false;
	public GameObject starburstHolder;

	public Text line1;
	public Text line2;
	public Text line3;

	public bool isDragon = false;


	private float soundTime = 0f;

	/// <summary>
	/// Leaving the screen unmutes game sounds and removes the spawned main character.
	/// </summary>
	void OnDisable ()
	{
		AudioManager.Instance.UnMuteAllGameSounds();
		if (previousMonster != null)
		{
			Destroy(previousMonster.gameObject);
			previousMonster = null;
		}
	}

	public void SetCharacter (string id, bool charIsDragon = false)
	{
		currentCharacter = id;
		isDragon = charIsDragon;
	}

	public override void MyEnable ()
	{
		line1.text = string.Empty;
		line2.text = string.Empty;
		line3.text = string.Empty;

		starburstHolder.SetActive(false);

		openedEgg = false;

		AudioManager.Instance.MuteAllGameSounds();

		// The chosen egg is switched off and on again so its animation starts over.
		if (isDragon)
		{
			eggAnimator.gameObject.SetActive(false);
			dragonEggAnimator.gameObject.SetActive(false);
			dragonEggAnimator.gameObject.SetActive(true);
		}
		else
		{
			dragonEggAnimator.gameObject.SetActive(false);
			eggAnimator.gameObject.SetActive(false);
			eggAnimator.gameObject.SetActive(true);
		}
		eggHolder.enabled = true;

		if (previousMonster != null)
		{
			Destroy(previousMonster.gameObject);
			previousMonster = null;
		}

		if (previousMonster2 != null)
		{
			Destroy(previousMonster2.gameObject);
			previousMonster2 = null;
		}

		tapToHatchText.text = "点击孵化";

		playBtn.gameObject.SetActive(false);
	}

	private void OpenEgg ()
	{
		// Guarded so later taps on the touch area do nothing until MyEnable clears the flag.
		if (openedEgg == false)
		{
			starburstHolder.gameObject.SetActive(true);
			starburstHolder.transform.localScale = Vector3.zero;

			Hashtable tween = new Hashtable();//定义Hashtable类
			tween.Add("X", 1.3f);
			tween.Add("y", 1.3f);
			tween.Add("z", 1.3f);
			tween.Add("time", 0.3f);
			tween.Add("isLocal", true);
			iTween.ScaleTo(starburstHolder, tween);



			openedEgg = true;
			// Only the animator of the egg on show is enabled, and the holder's animator is
			// stopped and its pose zeroed, so the opening plays in place.
			eggAnimator.enabled = !isDragon;
			dragonEggAnimator.enabled = isDragon;
			eggHolder.enabled = false;
			eggHolder.transform.localPosition = Vector3.zero;
			eggHolder.transform.localRotation = Quaternion.Euler(Vector3.zero);

			if (isDragon)
			{
				dragonEggAnimator.Play("Open");

			}
			else
			{
				eggAnimator.Play("Open");
			}


			PlayerController pc = Instantiate(gameRoot.GetCharacterPrefabForId(currentCharacter));
			GameObject monster = pc.gameObject;

			if (pc.rampageColorChange)
			{
				pc.material.shader = Shader.Find("Legacy Shaders/Diffuse");
			}


			// The character becomes a child of the egg, 0.67 up and turned 180 degrees, and grows
			// from zero to 0.2 scale over 0.5 s.
			monster.transform.parent = isDragon ? dragonEggAnimator.transform : eggAnimator.transform;

			monster.transform.localPosition = new Vector3(0, 0.67f, 0);
			monster.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			monster.transform.localScale = Vector3.zero;
			// Applied to every descendant, since setting a GameObject's layer does not change its
			// children.
			SetLayerRecursively(monster.gameObject, GameLayers.CHARACTER_SELECT_LAYER);

			tween = new Hashtable();
			tween.Add("time", 0.5f);
			tween.Add("isLocal", true);
			tween.Add("x", 0.2);
			tween.Add("y", 0.2);
			tween.Add("z", 0.2);

			iTween.ScaleTo(monster, tween);
			SaveData.UnlockCharacter(pc.unlockReferenceName);
			tapToHatchText.text = pc.characterName;

			// The bought id becomes the selected character, unless the bundled second character is
			// the one currently shown in character select.
			SaveData.CurrentCharacter = currentCharacter;


			// Only the first entry of alsoUnlocks is spawned and unlocked; it reuses the same grow
			// tween, and the two then slide 2 units apart to left and right.
			if (pc.alsoUnlocks.Length > 0)
			{
				PlayerController pc2 = Instantiate(pc.alsoUnlocks[0] );
				previousMonster2 = pc2.gameObject;

				if (pc.rampageColorChange)
				{
					pc2.material.shader = Shader.Find("Legacy Shaders/Diffuse");
				}

				previousMonster2.transform.parent = isDragon ? dragonEggAnimator.transform : eggAnimator.transform;

				previousMonster2.transform.localPosition = new Vector3(0, 0.67f, 0);
				previousMonster2.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
				previousMonster2.transform.localScale = Vector3.zero;
				SetLayerRecursively(previousMonster2.gameObject, GameLayers.CHARACTER_SELECT_LAYER);


				iTween.ScaleTo(previousMonster2, tween);

				Hashtable tween2 = new Hashtable();
				tween2.Add("time", 0.5f);
				tween2.Add("isLocal", true);
				tween2.Add("x", -2);
				iTween.MoveBy(monster, tween2);


				tween2.Remove("x");
				tween2.Add("x", 2);
				iTween.MoveBy(previousMonster2, tween2);



				tapToHatchText.text = pc.characterName + " & " + pc2.characterName;
				SaveData.UnlockCharacter(pc2.unlockReferenceName);

				if (MenuManager.Instance.characterSelect.CurrentMonster == pc2.unlockReferenceName)
				{
					SaveData.CurrentCharacter = pc2.unlockReferenceName;
				}
			}

			StartCoroutine (ShowPlayBtn ());

			previousMonster = monster;
			soundTime = 0f;
			AudioManager.Instance.PlaySound (AudioManager.Instance.newHatchSound, true);

			StartCoroutine (SetLines(pc ));
		}
	}

	private IEnumerator SetLines (PlayerController pc)
	{
		yield return new WaitForSeconds (0.5f);
		// Up to three lines are shown; extra entries are ignored and missing ones leave the
		// cleared text empty.
		if (pc.characterSelectLines.Length > 0)
		{
			line1.text = pc.characterSelectLines[0];
		}

		if (pc.characterSelectLines.Length > 1)
		{
			line2.text = pc.characterSelectLines[1];
		}

		if (pc.characterSelectLines.Length > 2)
		{
			line3.text = pc.characterSelectLines[2];
		}
	}


	// Update is called once per frame
	void Update () 
	{

		if (previousMonster != null)
		{
			previousMonster.transform.Rotate(new Vector3(0f, Time.deltaTime * 90f, 0f));
		}


		// Before hatching the sound replays every 1.4 s; soundTime is 0 on entry, so the first
		// play happens on the first frame.
		if (openedEgg == false)
		{
			soundTime -= Time.deltaTime;
			if (soundTime <= 0f)
			{
				soundTime = 1.4f;
				AudioManager.Instance.PlaySound (AudioManager.Instance.beforeHatchSound, true);
			}
		}

		starburstHolder.transform.Rotate(0f, 0f, -Time.deltaTime * 90f);

	}

	private void SetLayerRecursively(GameObject obj, int newLayer)
	{
		obj.layer = newLayer;

		foreach (Transform child in obj.transform)
		{
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	private IEnumerator ShowPlayBtn ()
	{

		yield return new WaitForSeconds (0.5f);
		playBtn.gameObject.SetActive(true);
	}

	public void TouchArea_OnClick ()
	{
		OpenEgg ();
	}

	public void PlayBtn_OnClick ()
	{
		Debug.Log ("screen count = " + MenuManager.Instance.GiftBoxMenuList.Count);
		// GiftBoxMenuList holds pending reward screens with this one at index 0. It is removed; if
		// another remains, the menu steps back and that entry is invoked, otherwise the game
		// restarts.
		if (MenuManager.Instance.GiftBoxMenuList.Count > 0)
		{
			MenuManager.Instance.GiftBoxMenuList.RemoveAt (0);
			if (MenuManager.Instance.GiftBoxMenuList.Count > 0)
			{

				MenuManager.Instance.GoToPreviousMenu();
				MenuManager.Instance.GiftBoxMenuList[0].Invoke();
			}
			else
			{
				MenuManager.Instance.RestartGame();

			}

		}
		else
		{
			MenuManager.Instance.RestartGame();
		}


	}


}
