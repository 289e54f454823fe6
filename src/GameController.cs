/*
 * Runs one play session: it spawns the chosen or trial character from the prefab list, activates
 * the city or fantasy world that matches the character's environment, and pushes per-run values
 * into the static GameData. MyUpdate is driven from outside each frame; it steps physics, clamps
 * the threat level, updates the world, effects and player, and runs the camera's zoom-in and
 * slow-motion death sequence. The worldManager property resolves from the live playerController,
 * so SetUp must run before MyUpdate, Restart or ChangeCurrentMonster. Start also sets up purchases
 * and a persisted countdown before the starter pack is shown.
 */
using UnityEngine;
using System.Collections;

public class GameController : MonoBehaviour
{

	public GameObject gameRoot;
    [SerializeField]
	private PlayerController[] characterPrefabs;
	public GameObject cameraHolder;
	public Camera gameCamera;
	private PlayerController playerController;
	public GameObject screenShotCamera;
	/// <summary>
	/// Falls inside tile (0,0), since tiles are 200 units wide.
	/// </summary>
	private Vector3 startPosition = new Vector3(100,0,120);
	public HUD hud;

	/// <summary>
	/// Orthographic size that eases from 30 up to 40 while the player is alive.
	/// </summary>
	private float cameraZoom = 30f;
	private float deathTime = 0;
	/// <summary>
	/// Makes sure the death screenshot coroutine starts only once per run; Restart clears it.
	/// </summary>
	private bool takenScreenShot = false;


	public Material coinMaterial;
	public Texture2D normalCoin;
	public Texture2D doubleCoin;

	/// <summary>
	/// Linear search on unlockReferenceName. An unknown id falls back to the first prefab. An empty
	/// array throws at index 0.
	/// </summary>
	public PlayerController GetCharacterPrefabForId (string characterId)
	{
		for (int i = 0; i < characterPrefabs.Length; i++) 
		{
			if (characterPrefabs[i].unlockReferenceName == characterId)
			{
				return characterPrefabs[i];
			}
		}

		return characterPrefabs [0];
	}

    public PlayerController[] GetCharacterPrefabs ()
    {
        return characterPrefabs;
    }

	public Light gameLight;


	public WorldManager cityManager;
	public WorldManager fantasyManager;

	/// <summary>
	/// Chosen from the live character's environment, so it changes as soon as playerController is
	/// replaced. FANTASY picks fantasyManager; every other value picks cityManager.
	/// </summary>
	WorldManager worldManager
	{
		get
		{
			switch (playerController.environment) 
			{
			case PlayerController.Environment.FANTASY:
				return fantasyManager;
			default:
				return cityManager;
			}
		}
	}


	public GameObject NewspaperCamera;
	

    public PlayerController.Environment GetEnvironment ()
    {
        return playerController.environment;
    }


    // "starter pack" screen
    [SerializeField]
    private StarterPackScreen sps;

    // set up purchases and count to begin showing Starter Pack
    private void Start()
    {
        Debug.Log ("GameController Start");
        sps.SetUpIAP();
        for (int i = 0; i < characterPrefabs.Length; i++)
        {
            characterPrefabs[i].SetUpIAP();
        }
        StarterPackShowCountdown();
    }

    public void StarterPackShowCountdown ()
    {
        // if this is the first play OR the time to show StarterPack has commenced and not completed
        if (SaveData.TotalPlays <= 0 || (SaveData.SecondsToShowStarterPack > 0 && SaveData.SecondsToShowStarterPack < SaveData.StarterPackDelaySeconds)) 
        {
            Debug.Log ("Starting StarterPackShow countdown");
            StartCoroutine (CountToShowStarterPack ());
        }
    }

    IEnumerator CountToShowStarterPack ()
    {
        // Adds 5 saved seconds every 5 seconds of game time. With a 60-second delay the loop runs
        // 12 times before the start date is stamped.
        while (SaveData.SecondsToShowStarterPack < SaveData.StarterPackDelaySeconds)
        {
            yield return new WaitForSeconds(5f);
            SaveData.SecondsToShowStarterPack += 5;
        }
        Debug.Log ("StarterPackShow Countdown Complete");
        SaveData.StarterPackStartDate = System.DateTime.Now;
    }



	/// <summary>
	/// Order matters: the character is created and its flags copied into GameData before the world
	/// is activated and given the player by worldManager.SetUp. Health, time scale, rampage and
	/// threat are reset for the new run.
	/// </summary>
	public void SetUp (bool firstSetup)
	{
		if (GameData.InTrial) 
		{
			playerController = Instantiate (GetCharacterPrefabForId (GameData.TrialCharacter));
		} else 
		{
			playerController = Instantiate (GetCharacterPrefabForId (SaveData.CurrentCharacter));
		}
		playerController.transform.parent = this.transform;
		playerController.ResetShader (gameLight);
		playerController.SetShaders ();
		hud.SetCharacter (playerController);
		SetUpCoinMaterial ();
		GameData.CanSpawnCows = playerController.CanSpawnCows;
		GameData.CanSpawnXmas = playerController.CanSpawnXmas;
        GameData.CanSpawnPumpkins = playerController.CanSpawnPumpkins;
		deathTime = 0;
		Time.timeScale = 1;
		GameData.inRampage = false;
		GameData.threatLevel = 1f;
		GameData.playerHealth = playerController.health;
		GameData.playerMaxHealth = playerController.health;
		playerController.transform.localPosition = startPosition;
		SetToCorrectWorld ();
		worldManager.SetUp (firstSetup, this, playerController);
		if (!AVConsentForm.HasPickedConsent && AVConsentForm.isInEEAOrUnknown)
        {
            Singleton<AVConsentForm>.Instance.Show();
        }
	}

	void SetToCorrectWorld ()
	{
		// fantasyManager may be unassigned; cityManager is expected to exist. Both are switched
		// off first so exactly the matching world ends up active.
		if (fantasyManager != null) 
		{
			fantasyManager.gameObject.SetActive (false);
		}
		
		cityManager.gameObject.SetActive (false);
		switch (playerController.environment) 
		{
		case PlayerController.Environment.FANTASY:
			fantasyManager.gameObject.SetActive (true);
			break;
		default:
			cityManager.gameObject.SetActive (true);
			break;
		}

	}

	void SetUpCoinMaterial ()
	{
		GameData.CoinDoubler = playerController.hasCoinDoubler;
		if (GameData.CoinDoubler) 
		{
			coinMaterial.SetTexture ("_MainTex", doubleCoin);
		} else 
		{
			coinMaterial.SetTexture ("_MainTex", normalCoin);
		}
	}

	/// <summary>
	/// Swaps the character in place. The old environment is captured before destroying it, so the
	/// world is only toggled when the new character belongs elsewhere. Both worlds restart with
	/// null before the new player is set up.
	/// </summary>
	public void ChangeCurrentMonster()
	{
		PlayerController.Environment oldEnv = playerController.environment;
		Vector3 oldPos = playerController.transform.position;
		playerController.Reset ();
		Destroy (playerController.gameObject);
		if (GameData.InTrial) 
		{
			playerController = Instantiate (GetCharacterPrefabForId (GameData.TrialCharacter));
		} else 
		{
			playerController = Instantiate (GetCharacterPrefabForId (SaveData.CurrentCharacter));
		}
		playerController.transform.parent = this.transform;
		playerController.ResetShader (gameLight);
		playerController.SetShaders ();
		hud.SetCharacter (playerController);
		SetUpCoinMaterial ();
		GameData.CanSpawnCows = playerController.CanSpawnCows;
		GameData.CanSpawnXmas = playerController.CanSpawnXmas;
        GameData.CanSpawnPumpkins = playerController.CanSpawnPumpkins;
		// Cows already placed are cleared when the new character cannot spawn them.
		if (!GameData.CanSpawnCows)
		{
			worldManager.RemoveExistingCows (playerController);
		}
		if (fantasyManager != null) 
		{
			fantasyManager.Restart (null);
		}
		cityManager.Restart (null);
		if (oldEnv != playerController.environment) 
		{
			SetToCorrectWorld ();

		}
		worldManager.SetUp (false, this, playerController);
		playerController.transform.position = startPosition;
		GameData.playerHealth = playerController.health;
		GameData.playerMaxHealth = playerController.health;
        if (playerController.CanSpawnPumpkins)
        {
            worldManager.RemoveNonHostileCars();
        }
	}

	public void Restart()
	{
		GameData.destroyedBuilding = false;
		takenScreenShot = false;
		NewspaperCamera.SetActive (false);
		GameData.rampageValue = 0;
		gameCamera.orthographicSize = 35f;
		playerController.Reset ();
		Destroy (playerController.gameObject);
		// Unity defers Destroy to the end of the frame, so the world can still read the old player
		// here. SetUp then spawns a fresh one.
		worldManager.Restart (playerController);
		FXManager.Instance.ClearAllFX ();
		SetUp (false);
	}
	
	public TileLocation GetUserTileLocation()
	{
		Vector3 currPosition = playerController.transform.localPosition;
		
		// Shifting negatives by a tile makes truncation land on the lower tile. For example, x =
		// -50 becomes -250 / 200 = -1.25, which gives -1, while x = 250 gives 1.
		if (currPosition.x < 0)
		{
			currPosition.x -= 200;
		}
		
		if (currPosition.z < 0)
		{
			currPosition.z -= 200;
		}
		
		currPosition.x = currPosition.x / 200;
		currPosition.z = currPosition.z / 200;
		
		return new TileLocation((int)currPosition.x,(int)currPosition.z);
		
	}
	
	/// <summary>
	/// Returns the centre of a tile: tile (1,2) maps to (300,0,500).
	/// </summary>
	public Vector3 GetLocationFromTilePos (TileLocation location)
	{
		return new Vector3(location.x * 200 + 100,0,location.y * 200 + 100);
	}
	
	public void MyUpdate(bool inGame = true)
	{
		// Physics is stepped manually, once per call, with the fixed timestep.
		Physics.Simulate (Time.fixedDeltaTime);
		if (hud.inTutorial) 
		{
			playerController.TutorialUpdate ();
			return;
		}

		if (!inGame) 
		{
			GameData.score = 0;
			GameData.cowScore = 0;
            GameData.pumpkinScore = 0;
			GameData.threatLevel = 0;
			cameraZoom = 30;
			gameCamera.orthographicSize = cameraZoom;
		} else 
		{
			SaveData.GameTime += Time.deltaTime;
			// Characters that spawn cows or pumpkins start with a threat of at least 8; others
			// start at 1. All are capped at 80 below.
			if (GameData.CanSpawnCows) 
			{
				if (GameData.threatLevel < 8) 
				{
					GameData.threatLevel = 8;
				}
            } 

            else if (GameData.CanSpawnPumpkins)
            {
                if (GameData.threatLevel < 8)
                {
                    GameData.threatLevel = 8;
                }
            }
            else
            {
                if (GameData.threatLevel < 1) 
                {
					GameData.threatLevel = 1;
				}
			}

			if (GameData.playerHealth > 0) 
			{
				// Grows at 40 units per second, so the zoom goes from 30 to 40 in a quarter second
				// and then stays at 40.
				if (cameraZoom < 40) 
				{
					cameraZoom += Time.deltaTime * 40f;
				} else 
				{
					cameraZoom = 40;
				}
				gameCamera.orthographicSize = cameraZoom;
			}
		}
		if (GameData.threatLevel > 80) 
		{
			GameData.threatLevel = 80;
		}
		worldManager.MyUpdate (inGame, this, playerController);
		FXManager.Instance.MyUpdate (playerController.transform.position);
		playerController.MyUpdate (this.hud, this.gameLight);
		if (GameData.playerHealth > 0) 
		{
			cameraHolder.transform.localPosition = playerController.transform.localPosition;
		} else 
		{
			// From the first frame of death, time slows by deltaTime per frame until it reaches
			// 0.5. The camera eases towards the body and shrinks towards a size of 25.
			if (!takenScreenShot) 
			{
				takenScreenShot = true;
				StartCoroutine (DisableScreenShotCamera ());
			}
			deathTime += Time.deltaTime;
			if (Time.timeScale > 0.5)
			{
				Time.timeScale -= Time.deltaTime;
			}
			cameraHolder.transform.position = Vector3.Lerp(cameraHolder.transform.position, playerController.GetBodyPosition(), Time.deltaTime * 3);
			if (gameCamera.orthographicSize > 25) 
			{
				gameCamera.orthographicSize -= Time.deltaTime * 25;
			} 
		}
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so the 0.5 s delay stretches while time is slowed. The
	/// screenshot camera is enabled for a single frame, and the newspaper camera stays on until
	/// Restart.
	/// </summary>
	IEnumerator DisableScreenShotCamera ()
	{
		yield return new WaitForSeconds (0.5f);
		screenShotCamera.SetActive (true);
		NewspaperCamera.SetActive (true);
		yield return new WaitForEndOfFrame ();
		screenShotCamera.SetActive (false);
	}
	
}
