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
        List<PlayerController> locked = LockedCharacters(gameController).FindAll(c => c.hatchable);
        gameObject.SetActive(false);
        if (locked.Count == 0 || (fromDeath && SaveData.Coins < HatchCost))
        {
            // Nothing to hatch: this queue entry is done, and the next one runs, as the bought
            // character screen's play button does.
            List<System.Action> queue = MenuManager.Instance.GiftBoxMenuList;
            queue.RemoveAt(0);
            if (queue.Count > 0)
            {
                queue[0].Invoke();
            }
            return;
        }
        if (fromDeath)
        {
            SaveData.Coins -= HatchCost;
            SaveData.SaveCoins();
        }
        MenuManager.Instance.GoToBoughtCharacterScreen(locked[Random.Range(0, locked.Count)].unlockReferenceName, true);
    }

    /// <summary>
    /// The characters still locked that can be offered: as in BuyCharacterPanel, index 0 is
    /// never offered, the event's dragons come only from dragon eggs, and a web build offers only
    /// what its character select lists.
    /// </summary>
    public static List<PlayerController> LockedCharacters(GameController gameController)
    {
        List<PlayerController> locked = new List<PlayerController>();
        PlayerController[] prefabs = gameController.GetCharacterPrefabs();
        List<string> dragons = new List<string>(MenuManager.Instance.monthlyEvent.dragonUnlockRefNames);
        for (int i = 1; i < prefabs.Length; i++)
        {
            if (!SaveData.CharacterUnlocked(prefabs[i].unlockReferenceName) && !dragons.Contains(prefabs[i].unlockReferenceName)
                && !(GameData.IsWebDistro && !prefabs[i].inWebGLDISTRIBUTABLE))
            {
                locked.Add(prefabs[i]);
            }
        }
        return locked;
    }
}
