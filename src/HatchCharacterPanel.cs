using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hatches a random locked character: from death it is the game-over character button and costs
/// 100 coins; otherwise it is a monthly-event egg and costs nothing. The hatch itself is the bought
/// character screen, shown for the queue entry that opened this panel.
/// </summary>
public class HatchCharacterPanel : MonoBehaviour
{
    public GameController gameController;
    public bool fromDeath;
    public const int HatchCost = 100;

    public void MyEnable()
    {
        List<PlayerController> locked = new List<PlayerController>();
        PlayerController[] prefabs = gameController.GetCharacterPrefabs();
        List<string> dragons = new List<string>(MenuManager.Instance.monthlyEvent.dragonUnlockRefNames);
        // As in BuyCharacterPanel, index 0 is never offered, and event dragons hatch only from
        // dragon eggs.
        for (int i = 1; i < prefabs.Length; i++)
        {
            if (prefabs[i].hatchable && !SaveData.CharacterUnlocked(prefabs[i].unlockReferenceName) && !dragons.Contains(prefabs[i].unlockReferenceName))
            {
                locked.Add(prefabs[i]);
            }
        }

        gameObject.SetActive(false);
        if (locked.Count == 0 || (fromDeath && SaveData.Coins < HatchCost))
        {
            MenuManager.Instance.GiftBoxMenuList.Clear();
            return;
        }
        if (fromDeath)
        {
            SaveData.Coins -= HatchCost;
            SaveData.SaveCoins();
        }
        MenuManager.Instance.GoToBoughtCharacterScreen(locked[Random.Range(0, locked.Count)].unlockReferenceName, true);
    }
}
