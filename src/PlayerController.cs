/*
 * Runs one playable character each frame through MyUpdate, which a caller invokes with the HUD and
 * the scene light rather than through Unity's Update. It reads and writes static GameData (health,
 * rampage meter and timer, invincibility) to start and end rampages, steer, trigger the death
 * ragdoll or explosion, damage buildings hit by forward raycasts and attack nearby props. A
 * WALKING/ATTACKING/DEAD state gates the frame: only WALKING moves the character controller and
 * spawns trail particles, which cycle between an active list and a spent pool. Start must run
 * before MyUpdate, because it captures the base scale, freezes the ragdoll bodies and fills the
 * trail pool. The remaining members wire up the in-app unlock, portal invincibility and the
 * rampage light swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public enum State
	{
		WALKING,
		ATTACKING,
		DEAD
	}

	public enum Environment
	{
		CITY,
		FANTASY,
	}

	public enum Rarity
	{
		COMMON,
		RARE,
		EXOTIC,
		EPIC,
		LEGENDARY
	}

	public Environment environment;
	public string characterName = string.Empty;
	public string[] characterSelectLines;

	public Rarity rarity;

	public bool isInSpecial = false;

	/// <summary>
	/// Records that the character has been pulsing red, so that after a rampage the color and scale
	/// keep fading back until the pulse nears white.
	/// </summary>
	private bool isRed = false;
	/// <summary>
	/// Time.time of the last portal hit. MyUpdate clears invincibility once invincibleTime has
	/// passed after it.
	/// </summary>
	private float invincibleTimer = 0f;
	/// <summary>
	/// Defaults to WALKING, the first enum member. Once set to DEAD, nothing in this class changes
	/// it again.
	/// </summary>
	private State state;
	public Animator playerAnimator;
	public Material material;
	public GameObject animationHolder;
	public CharacterController characterController;
	public Rigidbody forceBody;
	public Rigidbody[] rigidBodies;
	public GameObject body;

	public float health = 10f;

	public string shaderName = "Legacy Shaders/Diffuse";

	/// <summary>
	/// Accumulated yaw in degrees, never wrapped. It sets the model's facing, the movement
	/// direction and the direction of the feeler rays.
	/// </summary>
	private float rotation;

	private float invincibleTime = 2f;

	//for continuous rotation before snapnig off wall
	private float leftTurnTime = 0f;
	private float rightTurnTime = 0f;

	public bool hasCoinDoubler = false;

	//PlayerSpeed and turnSpeed per character

	//player attacks
	public float attackDamage = 20f;

	public float attackRange = 12f;
	public float playerSpeed = 25f;
	public float turnSpeed = 70f;
	public float rampageSpeedMult = 1.5f;
	/// <summary>
	/// Copied into GameData in Start. The red pulse begins once the rampage meter reaches this
	/// value.
	/// </summary>
	public int rampageLimit = 1000000;
	public float rampageDuration = 5f;

	//trail
	public bool spawnsTrail = false;

	public GameObject trailPrefab;
	private float spawnTime = 0f;
	//spawn rate

	//attach to a spawn located under character
	public float spawnPeriod = 0.5f;
	/// <summary>
	/// Trails whose own MyUpdate returns false move from activeTrails to spentTrails, the pool that
	/// SpawnTrail draws from first.
	/// </summary>
	private List<TrailParticle> activeTrails = new List<TrailParticle>();
	private List<TrailParticle> spentTrails = new List<TrailParticle>();
	public GameObject trailEmmiter;

	//death

	public bool explodesOnDeath = false;
	public GameObject deathParticle;
	public bool fallsApartOnDeath = false;

	private Vector3 rampageStartScale = Vector3.one;
	/// <summary>
	/// Set in the inspector as a per-axis multiplier; Start turns it into an absolute scale. For
	/// example, 1.5 on a base scale of 0.2 becomes 0.3.
	/// </summary>
	public Vector3 rampageScale = Vector3.one;

	public bool enableSnow = false;

	public AudioClip rampageSound;

	[Header("IAP")]
	public string unlockReferenceName;	//This is the name shown in the IAP center

	public string purchaseReferenceName;	//This is the name of the const from str_inappbuttons for the price text (e.g. STR_INAPPSPORTCAR)
	public PluginInterface.AVIAP IAPDetails;
	public bool hatchable = true;

	public bool inWebGLDISTRIBUTABLE = true;
	public bool inWebGLOURS = true;

	/// <summary>
	/// Characters unlocked together with this one when its purchase completes.
	/// </summary>
	public PlayerController[] alsoUnlocks;
	public bool timeLimited = false;
	public Vector2 startDate;
	public int durationDays;

	[Header("portrait")]
	public Sprite spriteicon;
	public float charSelectY = 7f;
	public float charSelectZ = 7f;
	public Vector3 characterSelectRotation;
	public Vector3 characterSelectScale = new Vector3(0.15f, 0.15f, 0.15f);

	//spawning objects

	public bool CanSpawnCows = false;
	public bool CanSpawnXmas = false;
	public bool CanSpawnPumpkins = false;

	public bool hasLeaveAnimation;

	public GameObject abductionObject;

	public bool particlesOnRampage;

	public bool spinOnRampage;

	public Transform spinObject;

	/// <summary>
	/// The spin object's local rotation at Start, restored on every colour update outside a
	/// rampage.
	/// </summary>
	private Quaternion startRotationY;

	/// <summary>
	/// These emitters may spawn only while alive and in a rampage.
	/// </summary>
	public TrailEmitter[] trailEmmiters;

	//Lighting stuff
	public Vector3 lightRotation = new Vector3(25f, 310f, 0f);

	public Color lightColor = Color.white;

	[Range(0f, 3f)]
	public float lightIntensity = 0.5f;

	public Color rampageLightColor = Color.white;

	[Range(0f, 3f)]
	public float rampageLightIntensity = 0.5f;

	public bool rampageColorChange = true;

	[Header("Demon")]
	public bool rampagelight = false;

	public GameObject fireRing;

	[Header("Here Be Dragons")]
	public GameObject[] dragonRampageObj;

	public bool meteorShowerRampage = false;
	public MeteorController meteorControl;

	public bool useFrostAttack = false;
	public ParticleSystem frostParticles;

	[Header("Death")]
	public GameObject[] disableOnDeath;

	//heading and taglines
	public string[] headlines;

	public string[] taglines;

	private void Start()
	{
		//old spin object bit, we have the object parented to the rotating object
		if (spinOnRampage && spinObject != null)
		{
			startRotationY = spinObject.transform.localRotation;
		}
		// Must come before the next line, which multiplies the authored rampageScale by this base
		// scale.
		rampageStartScale = animationHolder.transform.localScale;
		rampageScale = new Vector3(rampageScale.x * rampageStartScale.x, rampageScale.y * rampageStartScale.y, rampageScale.z * rampageStartScale.z);

		if (rampageColorChange)
		{
			material.color = Color.white;
		}

		//get the rigidbodies
		playerAnimator.Play("Walking");
		// Every child body is made kinematic, gravity-free and collider-less so the ragdoll stays
		// inert until death. This assumes each Rigidbody has a Collider.
		rigidBodies = GetComponentsInChildren<Rigidbody>();
		for (int i = 0; i < rigidBodies.Length; i++)
		{
			rigidBodies[i].useGravity = false;
			rigidBodies[i].isKinematic = true;
			rigidBodies[i].GetComponent<Collider>().enabled = false;
		}

		CharacterJoint[] characterJoints = GetComponentsInChildren<CharacterJoint>();
		foreach (CharacterJoint characterJoint in characterJoints)
		{
			characterJoint.enablePreprocessing = false;
		}

		//pool trail objects
		if (spawnsTrail)
		{
			// Pre-creates seven inactive trail instances. SpawnTrail instantiates more only when
			// this pool runs dry.
			for (int i = 0; i < 7; ++i)
			{
				GameObject particleObject = Instantiate(trailPrefab);
				TrailParticle particle = particleObject.GetComponent<TrailParticle>();
				particleObject.SetActive(false);
				spentTrails.Add(particle);
			}
		}

		// Publishes this character's rampage tuning to GameData, where MyUpdate and
		// RampageColorUpdate read it.
		GameData.rampageLimit = rampageLimit;
		GameData.rampageDuration = rampageDuration;
		GameData.invincible = false;
	}

	/// <summary>
	/// Applies the character's snow setting and unmutes the AudioSource that the death branch of
	/// MyUpdate mutes.
	/// </summary>
	public void SetShaders()
	{
		if (enableSnow)
		{
			MaterialManager.Instance.EnableSnow();
		}
		else
		{
			MaterialManager.Instance.DisableSnow();
		}

		AudioSource audio = GetComponent<AudioSource>();
		if (audio)
		{
			audio.mute = false;
		}
	}

	public Vector3 GetPlayerLocation()
	{
		return this.transform.position;
	}

	/// <summary>
	/// Returns animationHolder, the object that steering rotates and a rampage rescales.
	/// </summary>
	public Transform GetControllerTransform()
	{
		return animationHolder.transform;
	}

	public void TutorialUpdate()
	{
		//rampage color
		RampageColorUpdate();
	}

	/// <summary>
	/// Checks cases in priority order: dead, then full meter or rampage, then fading out of red.
	/// The pulse t is PingPong(Time.time, 1): at Time.time 1.3, t is 0.7, so the color sits 70% of
	/// the way from red to white.
	/// </summary>
	void RampageColorUpdate()
	{
		if (spinOnRampage)
		{
			if (GameData.inRampage)
			{
				spinObject.Rotate(0, 200 * Time.deltaTime, 0);
			}
			else
			{
				spinObject.transform.localRotation = startRotationY;
			}
		}

		//rampage color
		if (GameData.playerHealth <= 0)
		{
			if (rampageColorChange)
			{
				// Eases 10% toward white per frame, so the fade speed depends on frame rate.
				material.color = Color.Lerp(material.color, Color.white, 0.1f);
			}
		}
		else if (GameData.rampageValue >= GameData.rampageLimit || GameData.inRampage)
		{
			isRed = true;
			float pulseLength = 1f;
			float t = Mathf.PingPong(Time.time, pulseLength) / pulseLength;
			if (rampageColorChange)
			{
				material.color = Color.Lerp(Color.red, Color.white, t);
			}
			// Only an actual rampage grows the model; a merely full meter just pulses the color.
			if (GameData.inRampage)
				animationHolder.transform.localScale = Vector3.Lerp(animationHolder.transform.localScale, rampageScale, Time.deltaTime);
		}
		else if (isRed)
		{
			float pulseLength = 1f;
			float t = Mathf.PingPong(Time.time, pulseLength) / pulseLength;
			// The fade ends when the pulse next reaches 0.9 or higher, at which point color and
			// scale snap back to their starting values.
			if (t >= 0.9f)
			{
				isRed = false;
				if (rampageColorChange)
				{
					material.color = Color.white;
				}
				animationHolder.transform.localScale = rampageStartScale;
			}
			else
			{
				animationHolder.transform.localScale = Vector3.Lerp(animationHolder.transform.localScale, rampageStartScale, Time.deltaTime);
				if (rampageColorChange)
				{
					material.color = Color.Lerp(Color.red, Color.white, t);
				}
			}
		}
	}

	/// <summary>
	/// Order matters: colour and trails update first, then the rampage timer and steering, then the
	/// death check, then the building raycasts that decide the state used by the final movement
	/// switch.
	/// </summary>
	public void MyUpdate(HUD hud, Light gameLight)
	{
		//check invinct
		if (GameData.invincible)
		{
			// Ends portal invincibility once invincibleTime (2 s) has passed since
			// invincibleTimer.
			if (Time.time > (invincibleTimer + invincibleTime))
			{
				GameData.invincible = false;
			}
		}

		//rampage color
		RampageColorUpdate();

		//trails
		int count = activeTrails.Count - 1;
		// Iterates backwards so that RemoveAt does not shift unvisited entries.
		for (int i = count; i >= 0; i--)
		{
			if (!activeTrails[i].MyUpdate())
			{
				spentTrails.Add(activeTrails[i]);
				activeTrails[i].gameObject.SetActive(false);
				activeTrails.RemoveAt(i);
			}
		}

		if (GameData.playerHealth > 0)
		{
			for (int i = 0; i < trailEmmiters.Length; i++)
			{
				trailEmmiters[i].CanSpawn = GameData.inRampage;
			}

			if (GameData.inRampage)
			{
				GameData.rampageTime -= Time.deltaTime;
				// When the timer reaches zero, the rampage ends: animator speed, light and fire
				// ring are restored and a leave or walking clip is crossfaded.
				if (GameData.rampageTime <= 0)
				{
					GameData.inRampage = false;
					playerAnimator.speed = 1;
					if (rampagelight)
						ResetShader(gameLight);

					if (fireRing != null)
						fireRing.SetActive(false);

					if (hasLeaveAnimation)
					{
						Debug.Log("play leave rampage");
						playerAnimator.CrossFade("Leave Rampage", 0.3f);
					}
					else
					{
						playerAnimator.CrossFade("Walking", 0.3f);
					}
				}
			}
			else if(hud.ShouldStartRampage())
			{
				AudioManager.Instance.PlaySound(rampageSound, false);
				playerAnimator.Play("Rampage");
				GameData.inRampage = true;
				playerAnimator.speed = 1.5f;
				// Each rampage lasts the full GameData.rampageDuration, counted down by the branch
				// above.
				GameData.rampageTime = GameData.rampageDuration;
				if (rampagelight)
					SetRampageShader(gameLight);

				if (fireRing != null)
					fireRing.SetActive(true);

				if (meteorShowerRampage)
				{
					if (meteorControl != null)
						meteorControl.StartRampage();
					else
						Debug.LogError("Meteor Controller = null!!");
				}
			}

			// Keeps every dragon object's active state matching the rampage flag, calling
			// SetActive only when it differs.
			if (dragonRampageObj != null)
			{
				if (GameData.inRampage)
				{
					foreach (GameObject dragon in dragonRampageObj)
					{
						if (!dragon.activeInHierarchy)
						{
							dragon.SetActive(true);
						}
					}
				}
				else
				{
					foreach (GameObject dragon in dragonRampageObj)
					{
						if (dragon.activeInHierarchy)
						{
							dragon.SetActive(false);
						}
					}
				}
			}

			if (fireRing != null)
				fireRing.transform.Rotate(0, Time.deltaTime * 180f, 0);

			//rotate
			if (hud.IsLeftDown() && MenuManager.Instance.PlayingGame())
			{
				//accelerate player forced rate, currently half seconds
				leftTurnTime += Time.deltaTime;
				float turningSpeed = 1f;
				if (leftTurnTime > 0.5)
				{
					turningSpeed = leftTurnTime * 2;
				}
				if (turningSpeed > 1)
					turningSpeed = 1f;

				// At turnSpeed 70 and 60 fps, this turns about 1.17 degrees per frame.
				rotation -= Time.deltaTime * turnSpeed * turningSpeed;
				animationHolder.transform.localRotation = Quaternion.Euler(new Vector3(0, rotation, 0));
			}
			else if (hud.IsRightDown() && MenuManager.Instance.PlayingGame())
			{
				//accelerate player forced rate, currently half seconds
				rightTurnTime += Time.deltaTime;
				float turningSpeed = 1f;
				if (rightTurnTime > 0.5)
				{
					turningSpeed = rightTurnTime * 2;
				}
				if (turningSpeed > 1)
					turningSpeed = 1f;

				rotation += Time.deltaTime * turnSpeed * turningSpeed;
				animationHolder.transform.localRotation = Quaternion.Euler(new Vector3(0, rotation, 0));
			}
			else
			{
				// Releasing both turn inputs resets both hold timers.
				rightTurnTime = 0;
				leftTurnTime = 0;
			}
		}
		else
		{
			// Once dead, collisions are turned off and turning stops.
			characterController.detectCollisions = false;
			rightTurnTime = 0;
			leftTurnTime = 0;
		}

		// The DEAD check makes this death sequence run only on the first frame with no health.
		if (GameData.playerHealth <= 0 && state != State.DEAD)
		{
			AudioSource audio = GetComponent<AudioSource>();
			if (audio)
			{
				audio.mute = true;
			}

			// Entries in disableOnDeath must not be null.
			for (int i = 0; i < disableOnDeath.Length; i++)
			{
				disableOnDeath[i].SetActive(false);
			}

			state = State.DEAD;
			AudioManager.Instance.PlaySound(AudioManager.Instance.deathSound, false);
			// A character either swaps its model for a death particle or becomes a physics
			// ragdoll.
			if (explodesOnDeath)
			{
				animationHolder.SetActive(false);
				deathParticle.SetActive(true);
			}
			else
			{
				// Null entries are skipped. Each live body gets gravity, collisions and capped
				// angular and depenetration speeds, so it falls without spinning wildly.
				for (int i = 0; i < rigidBodies.Length; i++)
				{
					if (rigidBodies[i] != null)
					{
						rigidBodies[i].useGravity = true;
						rigidBodies[i].isKinematic = false;
						rigidBodies[i].GetComponent<Collider>().enabled = true;
						rigidBodies[i].velocity = Vector3.zero;
						rigidBodies[i].maxAngularVelocity = 0.1f;
						rigidBodies[i].maxDepenetrationVelocity = 0.5f;
					}
				}

				// Pushes forceBody with force 30000 from the last collision point within radius
				// 21, then spins it with torque 300 on every axis.
				float range = 30000;
				float upwardRange = 300;
				forceBody.AddExplosionForce(range, GameData.lastCollisionPosition, 21f);
				forceBody.AddTorque(new Vector3(upwardRange, upwardRange, upwardRange));

				// The animator is disabled so it stops posing the bones that physics now drives.
				playerAnimator.enabled = false;
			}
		}

		// Three feeler rays, each attackRange long, point forward and ±5 units to the sides. Only
		// the building layer is tested. Because of the ||, the first ray that hits wins and `hit`
		// holds that hit.
		Vector3 detectionForce = Quaternion.Euler(new Vector3(0f, rotation, 0f)) * Vector3.forward * attackRange;
		Vector3 leftCorner = Quaternion.Euler(new Vector3(0f, rotation, 0f)) * new Vector3(-5f, 0, attackRange);
		Vector3 rightCorner = Quaternion.Euler(new Vector3(0f, rotation, 0f)) * new Vector3(+5f, 0, attackRange);

		Debug.DrawRay(this.transform.position + new Vector3(0f, 0.1f, 0f), detectionForce, Color.red);
		Debug.DrawRay(this.transform.position + new Vector3(0f, 0.1f, 0f), leftCorner, Color.red);
		Debug.DrawRay(this.transform.position + new Vector3(0f, 0.1f, 0f), rightCorner, Color.red);
		bool hitBuilding = false;
		if (state != State.DEAD)
		{
			RaycastHit hit;
			if (Physics.Raycast(this.transform.position + new Vector3(0f, 0.1f, 0f), detectionForce, out hit, attackRange, GameLayers.BuildingCollisionMask) ||
			Physics.Raycast(this.transform.position + new Vector3(0f, 0.1f, 0f), leftCorner, out hit, attackRange, GameLayers.BuildingCollisionMask) ||
			Physics.Raycast(this.transform.position + new Vector3(0f, 0.1f, 0f), rightCorner, out hit, attackRange, GameLayers.BuildingCollisionMask))
			{
				// Damage is attackDamage × deltaTime per frame, so a building takes about 20 per
				// second at the default while it stays in the rays.
				BuildingPiece building = AttackBuilding(hit.collider.gameObject);
				if (building != null)
				{
					//fist one is always destroyed to break glass if you are walking
					if (building.instantSmash == false && GameData.inRampage == false)
					{
						// Instant-smash pieces and rampage hits leave the state unchanged, so the
						// character keeps walking through them. Otherwise, an attack clip is
						// picked only on entering ATTACKING. Random.Range(0, 3) yields 0, 1 or 2,
						// and clips 2 and 3 also trigger the frost effect.
						if (state != State.ATTACKING)
						{
							int random = Random.Range(0, 3);
							if (random == 0)
							{
								playerAnimator.CrossFade("Attack1", 0.3f);
							}
							else if (random == 1)
							{
								playerAnimator.CrossFade("Attack2", 0.3f);
								FrostAttack(hit.collider.gameObject);
							}
							else
							{
								playerAnimator.CrossFade("Attack3", 0.3f);
								FrostAttack(hit.collider.gameObject);
							}
						}
						state = State.ATTACKING;
					}
				}
				// This is set on any hit on the building layer, even without a BuildingPiece, so such
				// hits still count as blocking.
				hitBuilding = true;
			}
		}

		// With nothing blocking, any non-dead state returns to WALKING, choosing the rampage clip
		// if a rampage is running.
		if (!hitBuilding && state != State.DEAD)
		{
			if (state != State.WALKING)
			{
				if (GameData.inRampage)
				{
					playerAnimator.CrossFade("Rampage", 0.1f);
				}
				else if (state == State.ATTACKING)
				{
					playerAnimator.CrossFade("Walking", 0.3f);
				}
				state = State.WALKING;
			}
		}

		switch (state)
		{
			case State.WALKING:
				if (spawnsTrail)
				{
					//trail
					spawnTime -= Time.deltaTime;
					// The next spawn is scheduled at a random delay between one and two periods,
					// for example 0.5 to 1.0 s at the default.
					if (spawnTime <= 0)
					{
						SpawnTrail();
						spawnTime = Random.Range(spawnPeriod, spawnPeriod * 2);
					}
				}

				// If the current clip's name contains "shop", it is replaced with walking.
				if (playerAnimator.GetCurrentAnimatorClipInfo(0) != null && playerAnimator.GetCurrentAnimatorClipInfo(0).Length > 0 && playerAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.name.Contains("shop"))
				{
					playerAnimator.CrossFade("Walking", 0.3f);
				}

				//move forward
				Vector3 playerMove = new Vector3(0f, 0f, playerSpeed);
				// Forward speed is rotated by the yaw. SimpleMove takes units per second and adds
				// gravity; in a rampage, 25 × 1.5 gives 37.5.
				playerMove = Quaternion.Euler(0f, rotation, 0f) * playerMove;

				if (GameData.inRampage)
				{
					playerMove *= rampageSpeedMult;
				}

				characterController.SimpleMove(playerMove);

				// Props on the prop layers within radius 5 are attacked each frame while walking.
				// Every hit collider must have a PropPiece.
				Collider[] pieces = Physics.OverlapSphere(this.transform.position, 5f, GameLayers.PropCollisionMask);

				for (int i = 0; i < pieces.Length; i++)
				{
					pieces[i].GetComponent<PropPiece>().Attack(true, abductionObject);
				}
				break;

			case State.ATTACKING:
			default:
				break;
		}
	}

	/// <summary>
	/// Reuses the oldest pooled particle first and calls its Reset. Either way the particle becomes
	/// active, faces the model and lands within ±5 units on x and z of the emitter.
	/// </summary>
	private void SpawnTrail()
	{
		TrailParticle particle;
		if (spentTrails.Count > 0)
		{
			//use up spent trails first
			particle = spentTrails[0];
			spentTrails.RemoveAt(0);
			particle.gameObject.SetActive(true);
			particle.Reset();
		}
		else
		{
			GameObject particleObject = Instantiate(trailPrefab);
			particle = particleObject.GetComponent<TrailParticle>();
		}
		activeTrails.Add(particle);
		particle.transform.localRotation = animationHolder.transform.localRotation;
		particle.transform.position = trailEmmiter.transform.position + new Vector3(Random.Range(-5f, 5f), 0f, Random.Range(-5f, 5f));
	}

	/// <summary>
	/// Searches parents, so a hit on any child collider damages the owning BuildingPiece. It
	/// returns null when there is none.
	/// </summary>
	private BuildingPiece AttackBuilding(GameObject collider)
	{
		BuildingPiece building = collider.gameObject.GetComponentInParent<BuildingPiece>();
		if (building)
		{
			building.Attack(attackDamage * Time.deltaTime, true, false);
			return building;
		}
		return null;
	}

	/// <summary>
	/// Destroys every trail object in both the active and spent lists.
	/// </summary>
	public void Reset()
	{
		//remove the trail particles
		for (int i = 0; i < activeTrails.Count; i++)
		{
			DestroyImmediate(activeTrails[i].gameObject);
		}

		for (int i = 0; i < spentTrails.Count; i++)
		{
			DestroyImmediate(spentTrails[i].gameObject);
		}
	}

	public Vector3 GetBodyPosition()
	{
		return body.transform.position;
	}

	public string GetRarity()
	{
		switch (rarity)
		{
			case Rarity.COMMON:
				return "";
			case Rarity.RARE:
				return "";
			case Rarity.EXOTIC:
				return "";
			case Rarity.EPIC:
				return "";
			case Rarity.LEGENDARY:
				return "";
		}

		return "";
	}

	/// <summary>
	/// When no details are assigned, it scans IAPs.InAppPurchases for a name equal to
	/// unlockReferenceName; with duplicates, the last match wins. The purchase callback is then
	/// attached to the onPurchase event.
	/// </summary>
	public void SetUpIAP ()
	{
		if (IAPDetails == null) {
			for (int i = 0; i < IAPs.InAppPurchases.Length; i++) {
				if (IAPs.InAppPurchases [i].name.Equals (unlockReferenceName)) {
					IAPDetails = IAPs.InAppPurchases [i];
				}
			}
		}

		if (IAPDetails != null) {
			IAPDetails.onPurchase += InAppBoughtFunction;
		} else {
			Debug.Log ("no IAP for " + characterName);
		}
	}

	/// <summary>
	/// Reads the PlayerPrefs key "Previewed " plus the unlock name; a missing key counts as 0,
	/// which means not previewed.
	/// </summary>
	internal bool Previewed ()
	{
		return PlayerPrefs.GetInt ("Previewed " + this.unlockReferenceName, 0) == 1;
	}

	/// <summary>
	/// Sets invincibility for 2 seconds; the timer check in MyUpdate can also clear the same flag.
	/// </summary>
	IEnumerator PortalInvincibility ()
	{
		GameData.invincible = true;
		yield return new WaitForSeconds (2f);
		GameData.invincible = false;
	}

	/// <summary>
	/// A controller hit on layer 25 must carry a Portal component. Both the timer and the coroutine
	/// start from this moment.
	/// </summary>
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (hit.gameObject.layer == 25)
		{
			Portal portal = hit.gameObject.GetComponent<Portal>();
			portal.HitPortal();
			invincibleTimer = Time.time;
			StartCoroutine(PortalInvincibility());
		}
	}

	/// <summary>
	/// Does nothing if the character is already unlocked. Otherwise it unlocks this character,
	/// shows the bought screen, clears the trial flag and unlocks each alsoUnlocks entry.
	/// </summary>
	private void InAppBoughtFunction ()
	{
		Debug.Log ("PlayerController:: InAppBoughtFuntion(): " + unlockReferenceName);

		if (!SaveData.CharacterUnlocked (unlockReferenceName)) {
			SaveData.UnlockCharacter (unlockReferenceName);
			MenuManager.Instance.GoToBoughtCharacterScreen (unlockReferenceName);

			for (int i = 0; i < this.alsoUnlocks.Length; i++) {
				GameData.InTrial = false;
				SaveData.UnlockCharacter (this.alsoUnlocks [i].unlockReferenceName);
			}
		}
	}

	/// <summary>
	/// Looks up shaderName and applies it, then restores the normal light rotation, color and
	/// intensity.
	/// </summary>
	public void ResetShader(Light gameLight)
	{
		if (this.shaderName != null)
			material.shader = Shader.Find(this.shaderName);

		gameLight.transform.localRotation = Quaternion.Euler(lightRotation);
		gameLight.color = lightColor;
		gameLight.intensity = lightIntensity;
	}

	/// <summary>
	/// Applies the rampage light color and intensity only for characters with rampagelight set.
	/// </summary>
	public void SetRampageShader(Light gameLight)
	{
		if (rampagelight)
		{
			gameLight.transform.localRotation = Quaternion.Euler(lightRotation);
			gameLight.color = rampageLightColor;
			gameLight.intensity = rampageLightIntensity;
		}
	}

	/// <summary>
	/// Spawns a copy of frostParticles under the nearest parent MeshRenderer of the hit collider
	/// and shapes the emission to that mesh. It requires that renderer to exist.
	/// </summary>
	private void FrostAttack(GameObject collider)
	{
		if (useFrostAttack)
		{
			BuildingPiece building = collider.gameObject.GetComponentInParent<BuildingPiece>();
			if (building && frostParticles != null)
			{
				MeshRenderer m = collider.GetComponentInParent<MeshRenderer>();
				ParticleSystem particle = Instantiate(frostParticles, m.transform);
				particle.Clear();
				var particleShape = particle.shape;
				particleShape.meshRenderer = m;
				particle.Play();
			}
		}
	}

	private void OnDestroy()
	{
		if (meteorShowerRampage)
		{
		}
	}
}
