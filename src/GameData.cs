/*
 * Holds static, process-wide game state shared by the controller, HUD and world: build flags,
 * per-run scores, threat, rampage and health, and character abilities copied in by GameController
 * on each setup. The values persist across scene objects and are reset only where other code
 * assigns them. Health goes through a guarded property that blocks changes during a rampage and
 * only lets increases through while invincible.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{

    public static bool IsWebDistro = false;
    public static bool CompileForAmazon = false;
    public static bool ShowRate = false;

    public static float threatLevel = 0;
	public static bool invincible = false;
    public static float rampageDuration = 0.0f;
    public static float playerMaxHealth = 1;
    private static float m_playerHealth = 1;

    public static float playerHealth {
        set {
            if (!inRampage)
            {
                // While invincible, only values above the current health are accepted, so healing
                // still works. Any accepted value above 0 plays the pain sound, including heals
                // and the reset in SetUp.
                if (!invincible || value > m_playerHealth) //given we are not invincible, parse value through.
                {
                    if (value > 0)
                    {
                        AudioManager.Instance.PlaySound(AudioManager.Instance.painSound, false, 1);
                    }
                    m_playerHealth = value;
                }
            }
        }

        get {
            return m_playerHealth;
        }
    }

	public static bool CanSpawnCows = false;
	public static bool CanSpawnXmas = false;
	public static bool CanSpawnPumpkins = false;
	public static bool LoadedInters = false;
	public static bool CoinDoubler = false;
	public static bool IsPaused = false;
	public static bool InTrial = false;
	public static int TrialCount = 0;
	public static string TrialCharacter = "unlockeddefault";
	public static bool HitFromBehind = false;
	
	public static int score = 0;
	public static int cowScore = 0;
    public static int pumpkinScore = 0;
    public static bool destroyedBuilding = false;
	public static Vector3 lastCollisionPosition = Vector3.zero;
	public static int rampageValue = 0;
	public static int rampageLimit = 0;
	public static bool inRampage = false;
	public static float rampageTime = 0;
	public static int ToShowBottomBar = 0;
	public static int ToShowMiddleBar = 0;
    public static bool MadeAnIAP {
        get {
            // Reads the persisted purchase flag; a missing key counts as no purchase.
            return PlayerPrefs.GetInt ("AVMadePurchase", 0) == 1;
        }
    }
}
