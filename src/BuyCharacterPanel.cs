using TMPro;
using UnityEngine;

// Shows off an offscreen character model when buying a character
public class BuyCharacterPanel : MonoBehaviour
{
    public GameController gameRoot;
    public Camera viewCamera;

    private PlayerController currentChar;
    private PlayerController currentChar2;
    public TextMeshProUGUI characterNameText;
    public TextMeshProUGUI costText;
    public TextMeshProUGUI line1;
    public TextMeshProUGUI line2;
    public TextMeshProUGUI line3;

    private string currentCharacter;
    private PluginInterface.AVIAP currentCharacterIAP;

    private float time;

    private void Start()
    {

    }

    public void BuyBtn_OnClick()
    {
        CytarenSdk.PlayVideo(
            () => {
                PluginInterface.BillingInstance.RequestPurchase(currentCharacterIAP);
            }
        );
    }

    private void OnEnable()
    {

    }

    public void SetUp()
    {
        // Destroy the previous character (if any)
        if (currentChar != null)
        {
            Destroy(currentChar.gameObject);
            currentChar = null;
        }
        // Destroy the previous character (if any)
        if (currentChar2 != null)
        {
            Destroy(currentChar2.gameObject);
            currentChar2 = null;
        }
        // Get the info about the current character we'll be unlocking
        var c = gameRoot.GetCharacterPrefabForId(GameData.TrialCharacter);
        if (!GameData.InTrial)
        {
            var locked = new System.Collections.Generic.List<PlayerController>();
            var prefabs = gameRoot.GetCharacterPrefabs();
            // Starts at 1, so the prefab at index 0 is never offered.
            for (int i = 1; i < prefabs.Length; i++)
            {
                if (!SaveData.CharacterUnlocked(prefabs[i].unlockReferenceName) && this.CanShowDragon(prefabs[i]))
                {
                    locked.Add(prefabs[i]);
                }
            }
            // Picks uniformly among locked characters that are not event-only; an empty list makes
            // Random.Range(0, 0) return 0 and the indexer throws, so at least one eligible locked
            // character must exist.
            c = locked[Random.Range(0, locked.Count)];
        }

        currentCharacter = c.unlockReferenceName;
        currentCharacterIAP = c.IAPDetails;
        // Update the trial so that the character selection and unlocking reflects
        GameData.TrialCharacter = c.unlockReferenceName;

        // Instantiate the character and set it up
        var obj = Instantiate(c);
        if (obj.rampageColorChange) obj.material.shader = Shader.Find("Legacy Shaders/Diffuse");
        obj.transform.parent = viewCamera.transform;
        obj.transform.localPosition = new Vector3(0, -1.2f, 5);
        obj.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        obj.transform.Rotate(17, 180, 0);

        // Set the layer of the character so that only this camera renders it
        SetLayerRecursively(obj.gameObject, GameLayers.CHARACTER_SELECT_LAYER);

        // Reset the timer
        time = 0;
        currentChar = obj;

        // Set its name
        characterNameText.text = obj.characterName;
        if (obj.alsoUnlocks.Length > 0)
        {
            // Shifts the main model sideways so the partner, placed further back at x = 2, does
            // not overlap it.
            obj.transform.Translate(1, 0, 0);
            currentChar2 = Instantiate(obj.alsoUnlocks[0]);
            // Uses the main character's flag, not the partner's, to decide the partner's shader.
            if (obj.rampageColorChange) currentChar2.material.shader = Shader.Find("Legacy Shaders/Diffuse");
            currentChar2.transform.parent = viewCamera.transform;
            currentChar2.transform.localPosition = new Vector3(2f, -1.2f, 7);
            currentChar2.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            currentChar2.transform.Rotate(17, 180, 0);

            // Set the layer of the character so that only this camera renders it
            SetLayerRecursively(currentChar2.gameObject, GameLayers.CHARACTER_SELECT_LAYER);
        }
        // Reset the lines
        line1.text = string.Empty;
        line2.text = string.Empty;
        line3.text = string.Empty;

        // Set the lines
        if (obj.characterSelectLines.Length > 0)
        {
            line1.text = obj.characterSelectLines[0];
        }
        if (obj.characterSelectLines.Length > 1)
        {
            line2.text = obj.characterSelectLines[1];
        }
        if (obj.characterSelectLines.Length > 2)
        {
            line3.text = obj.characterSelectLines[2];
        }
        costText.text = "TRIAL";
        if (obj.alsoUnlocks.Length > 0)
        {
            characterNameText.text = obj.characterName + " & " + obj.alsoUnlocks[0].characterName;
        }
    }

    private void Update()
    {
        // Rotate the character side to side slightly
        time += Time.deltaTime * 2;
        // Adds a per-frame yaw of cos(time)/3 degrees, which sways back and forth instead of
        // spinning; with time advancing at twice real time, one full sway takes about 3.1 seconds.
        // Runs before SetUp assigns currentChar would throw, so SetUp must be called before the
        // panel updates.
        currentChar.transform.Rotate(0, Mathf.Cos(time) / 3, 0);
    }

    void SetLayerRecursively(GameObject obj, int newLayer)
    {
        // Children inherit nothing from the parent's layer, so every descendant must be set for
        // the camera culling to hide the whole model.
        obj.layer = newLayer;
     
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    private bool CanShowDragon(PlayerController monster)
    {
        var banned = MenuManager.Instance.monthlyEvent.dragonUnlockRefNames;
        foreach (var item in banned)
        {
            {
                // A character listed by the monthly event is hidden only while still locked; the
                // outer loop already passes only locked prefabs, so in that loop any listed name
                // is excluded.
                if (item == monster.unlockReferenceName && !SaveData.CharacterUnlocked(monster.unlockReferenceName)) return false;
            }
        }
        return true;
    }
}
