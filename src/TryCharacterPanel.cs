using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers a locked character for a few runs. Trying it starts trial mode (GameData.InTrial,
/// TrialCharacter, TrialCount) and a run with that character; GameOver shows the buy panel after
/// each trial run.
/// </summary>
public class TryCharacterPanel : MonoBehaviour
{
    public GameController gameController;
    public StartScreen startScreen;
    public Text characterNameText;
    public int trialRuns = 3;

    private string character;
    private bool fromStart;

    public void SetUp(bool fromStart)
    {
        this.fromStart = fromStart;
        List<PlayerController> locked = HatchCharacterPanel.LockedCharacters(gameController);
        if (locked.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        PlayerController pc = locked[Random.Range(0, locked.Count)];
        character = pc.unlockReferenceName;
        characterNameText.text = pc.characterName;
    }

    public void TryBtn_OnClick()
    {
        GameData.InTrial = true;
        GameData.TrialCharacter = character;
        GameData.TrialCount = trialRuns;
        gameObject.SetActive(false);
        if (fromStart)
        {
            gameController.ChangeCurrentMonster();
            startScreen.StartGame();
        }
        else
        {
            MenuManager.Instance.RestartGame();
        }
    }

    public void CloseBtn_OnClick()
    {
        gameObject.SetActive(false);
    }
}
