/*
 * Character select, built once in MyStart, which must run before MyEnable because Select indexes
 * the characters list. characters and selecters stay index-aligned: selecters[i] shows
 * characters[i]. selecter.id instead holds the index into the full prefab array, which differs
 * once any prefab is skipped. MyEnable selects the saved current character. Select refreshes the
 * texts and buttons and marks the character previewed. MyUpdate fades the background and turns
 * each figure toward the menu camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character select: one CharacterSelecter figure per character prefab, listed once in MyStart.
/// Picking an owned character makes it current and returns to the title, where MenuManager changes
/// the monster; a locked one offers its purchase. Time-limited characters are listed only inside
/// their period, and builds for the web leave out the characters that are not in them.
/// </summary>
public class KensCharacterSelectScreen : Menu
{
    public GameController gameController;
    public Transform characterHolder;
    public GameObject menuCamera;

    public Text characterNameText;
    public Text rarityText;
    public Text priceText;
    public Text line1;
    public Text line2;
    public Text line3;
    public GameObject playBtn;
    public GameObject buyBtn;

    public Image background;
    public Color fromColor = Color.white;
    public Color targetColor = Color.white;
    public float colorTime = 1f;

    private List<CharacterSelecter> selecters = new List<CharacterSelecter>();
    private List<PlayerController> characters = new List<PlayerController>();
    private int selected;

    public string CurrentMonster
    {
        get
        {
            // Before MyStart has listed anything, this reports the saved current character.
            return characters.Count > 0 ? characters[selected].unlockReferenceName : SaveData.CurrentCharacter;
        }
    }

    public override void MyStart()
    {
        PlayerController[] prefabs = gameController.GetCharacterPrefabs();
        for (int i = 0; i < prefabs.Length; i++)
        {
            PlayerController pc = prefabs[i];
            if (pc.timeLimited && !DateEnabled.IsOnPeriod(pc.startDate, pc.durationDays))
            {
                continue;
            }
            if (GameData.IsWebDistro && !pc.inWebGLDISTRIBUTABLE)
            {
                continue;
            }

            GameObject figure = new GameObject(pc.characterName);
            figure.transform.parent = characterHolder;
            // Figures are spaced 3 units apart by their place in the list, not by prefab index, so
            // the third listed figure sits at x = 6 even after skipped prefabs.
            figure.transform.localPosition = new Vector3(characters.Count * 3f, 0f, 1f);
            CharacterSelecter selecter = figure.AddComponent<CharacterSelecter>();
            selecter.id = i;
            selecter.characterMaterial = pc.material;
            selecter.characterName = pc.characterName;
            selecter.rarity = pc.rarity;
            selecter.rarityStr = pc.GetRarity();
            selecter.characterSelectLines = pc.characterSelectLines;
            selecter.SetInfo(pc);
            selecters.Add(selecter);
            characters.Add(pc);
        }
    }

    public override void MyEnable()
    {
        base.MyEnable();
        int current = characters.FindIndex(c => c.unlockReferenceName == SaveData.CurrentCharacter);
        // Falls back to the first listed character when the saved one is not listed, for example
        // out of its period or not in a web build.
        Select(current < 0 ? 0 : current);
    }

    public override void MyUpdate()
    {
        // A fade runs only while colorTime is below 1. It climbs by unscaled time, so it still
        // runs with time scaled to zero, and from 0 it finishes after one second.
        if (colorTime < 1f)
        {
            colorTime = Mathf.Min(1f, colorTime + Time.unscaledDeltaTime);
            background.color = Color.Lerp(fromColor, targetColor, colorTime);
        }
        for (int i = 0; i < selecters.Count; i++)
        {
            selecters[i].UpdateRotation(menuCamera);
        }
    }

    /// <summary>
    /// True while a LEGENDARY character is locked and has not been looked at here yet.
    /// </summary>
    public bool ShowLegendaryNotice()
    {
        // Checks every prefab, not just the listed ones, so a legendary character that is out of
        // its period or left out of a web build can still raise the notice.
        foreach (PlayerController pc in gameController.GetCharacterPrefabs())
        {
            if (pc.rarity == PlayerController.Rarity.LEGENDARY && !SaveData.CharacterUnlocked(pc.unlockReferenceName) && !pc.Previewed())
            {
                return true;
            }
        }
        return false;
    }

    public void NextBtn_OnClick()
    {
        // Wraps past the end: with 5 characters, the next one after index 4 is (4+1)%5 = 0.
        Select((selected + 1) % characters.Count);
    }

    public void PreviousBtn_OnClick()
    {
        // Adding Count before the modulo keeps the index non-negative: with 5 characters, the one
        // before index 0 is (0+5-1)%5 = 4.
        Select((selected + characters.Count - 1) % characters.Count);
    }

    public void SelectCharacter(string unlockReferenceName)
    {
        int index = characters.FindIndex(c => c.unlockReferenceName == unlockReferenceName);
        if (index >= 0)
        {
            Select(index);
        }
    }

    private void Select(int index)
    {
        selected = index;
        PlayerController pc = characters[index];
        for (int i = 0; i < selecters.Count; i++)
        {
            selecters[i].SetSelected(i == index);
        }
        // Written each time a character is shown, whether it is locked or not.
        PlayerPrefs.SetInt("Previewed " + pc.unlockReferenceName, 1);

        bool unlocked = SaveData.CharacterUnlocked(pc.unlockReferenceName);
        characterNameText.text = pc.characterName;
        rarityText.text = pc.rarity.ToString();
        // The price and the buy button appear only for a locked character that has purchase
        // details; an owned one shows the play button instead.
        priceText.text = unlocked || pc.IAPDetails == null ? string.Empty : pc.IAPDetails.price;
        // Up to three lines are shown; the lines a character lacks are blanked.
        line1.text = pc.characterSelectLines.Length > 0 ? pc.characterSelectLines[0] : string.Empty;
        line2.text = pc.characterSelectLines.Length > 1 ? pc.characterSelectLines[1] : string.Empty;
        line3.text = pc.characterSelectLines.Length > 2 ? pc.characterSelectLines[2] : string.Empty;
        playBtn.SetActive(unlocked);
        buyBtn.SetActive(!unlocked && pc.IAPDetails != null);
    }

    public void PlayBtn_OnClick()
    {
        PlayerController pc = characters[selected];
        // A locked selection does nothing here.
        if (SaveData.CharacterUnlocked(pc.unlockReferenceName))
        {
            SaveData.CurrentCharacter = pc.unlockReferenceName;
            MenuManager.Instance.ReturnToTitle();
        }
    }

    public void BuyBtn_OnClick()
    {
        PluginInterface.AVIAP iap = characters[selected].IAPDetails;
        // The purchase is requested only inside the callback given to CytarenSdk.PlayVideo, so it
        // happens only if that call runs the callback.
        CytarenSdk.PlayVideo(() =>
        {
            PluginInterface.BillingInstance.RequestPurchase(iap);
        });
    }

    public void BackBtn_OnClick()
    {
        MenuManager.Instance.ReturnToTitle();
    }
}
