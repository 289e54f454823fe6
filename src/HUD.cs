/*
 * Runs the in-game overlay. Each frame MyUpdate advances the GameController, then refreshes
 * hearts, score, threat stars, the rampage gauge and the juice count, opens one-time tutorials,
 * and after death waits two seconds before showing game over. Input goes the other way: on-screen
 * button handlers set flags that IsLeftDown, IsRightDown and ShouldStartRampage expose. Rampage
 * state is shared through static GameData: RampageBtn_OnClick or FillRampageClick arm
 * startRampage, and ShouldStartRampage consumes it once. EnterStartMode hides the gameplay widgets
 * and shows the steering buttons, while EnterGameMode brings the widgets back and fades the
 * buttons out over one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class HUD : Menu
{
    public Button rampageBtn;

    /// <summary>
    /// Held by the on-screen button events and cleared in OnDisable, so a button released while the
    /// HUD was hidden does not stay pressed.
    /// </summary>
    private bool leftDown, rightDown;

    public TextMeshProUGUI scoreTxt, cowScore, pumpkinScore;
    public TextMeshProUGUI            L_rampageJuiceAmountText, R_rampageJuiceAmountText;
    /// <summary>
    /// Seconds since health reached zero, reset once the game-over menu has been shown.
    /// </summary>
    private float deathTime;
    public GameController gameController;

    public GameObject[] threatStars;
    public GameObject[] portalIcons;
    public Image rageBar, rageBarLeft;
    RectTransform rageRect, rageRect2;

    /// <summary>
    /// Armed by the rampage click and cleared by the first ShouldStartRampage call that sees it.
    /// </summary>
    bool startRampage;

    public GameObject damageBuildingsTutorial;
    public GameObject rampageTutorial;
    public GameObject rearDamageTutorial;
    public GameObject rampageJuiceTutorial;
    public GameObject rampageJuiceHolder;

    public bool inTutorial;
    public GameObject gameRoot;
    /// <summary>
    /// Countdown that starts when a tutorial opens. EndTutorial ignores taps until it reaches zero,
    /// and tapText appears at that moment.
    /// </summary>
    float tutorialTime;

    public GameObject tapText;

    public GameObject rampageBtn2, rampageBtn2Left;

    public GameObject     pauseBtn;
    public HeartHolder    heartHolder;
    public Image          monsterIcon, monsterIconLeft, flashIcon, flashIconLeft;
    public GameObject scoreHolder, gauge, gaugeLeft;

    public Image leftBtnSprite, rightBtnSprite;

    /// <summary>
    /// Shown score, which rolls up toward GameData.score in MyUpdate.
    /// </summary>
    private int displayScore;

    public void SetCharacter( PlayerController playerController ) {
        monsterIcon.sprite     = playerController.spriteicon;
        monsterIconLeft.sprite = playerController.spriteicon;
    }

    void OnDisable()
    {
        leftDown = rightDown = false;
    }

    void Start()
    {
        rageRect  = rageBar.GetComponent<RectTransform>();
        rageRect2 = rageBarLeft.GetComponent<RectTransform>();
    }

    public void PauseBtn_OnClick()
    {
        // Works only while alive and outside a tutorial. Each portal icon's visibility is flipped,
        // so a pause followed by an unpause puts it back as it was.
        if (GameData.playerHealth > 0 && !inTutorial) {
            GameData.IsPaused = !GameData.IsPaused;

            foreach (GameObject icon in portalIcons)
                icon.SetActive(!icon.activeSelf);

            if (GameData.IsPaused) {
                MenuManager.Instance.StopAnimations();
                MenuManager.Instance.ShowPause();

                Color C = leftBtnSprite.color;
                C.a                   = 0f;
                leftBtnSprite.color   = C;
                rightBtnSprite.color  = C;
            }
        }
    }

    public void RampageBtn_OnClick()
    {
        // Only arms the rampage when the gauge is full. The rampage itself begins when
        // ShouldStartRampage is polled.
        if ( GameData.rampageValue >= GameData.rampageLimit && GameData.playerHealth > 0)
            startRampage = true;
    }

    public bool ShouldStartRampage( )
    {
        // Returns true at most once per arming and empties the gauge by zeroing rampageValue.
        // Health is checked again because the player can die between the click and the poll.
        if (startRampage && GameData.playerHealth > 0) {
            startRampage = false;
            GameData.rampageValue = 0;

            return true;
        }

        return false;
    }

    public void EnterStartMode( ) {
        pauseBtn.SetActive(false);
        gauge    .SetActive(false);
        gaugeLeft.SetActive(false);
        scoreHolder.SetActive(false);
        scoreTxt .gameObject.SetActive(false);
        rampageJuiceHolder.SetActive(false);

        // Steering sprites are made fully opaque here. FadeButtons starts from this alpha in game
        // mode.
        Color C = leftBtnSprite.color;
        C.a = 1f;
        leftBtnSprite.color  = C;
        rightBtnSprite.color = C;

        for( int i = 0; i < threatStars.Length; i++)
            threatStars[i].SetActive(false);

    }

    public void EnterGameMode( ) {
        pauseBtn.SetActive(true);

        // Only one gauge is shown, on the side set by SaveData.LeftHand.
        if ( SaveData.LeftHand)
            gaugeLeft.SetActive(true);
        else
            gauge.SetActive (true);

        scoreHolder .SetActive(true);
        rampageJuiceHolder.SetActive(true);
        heartHolder .SetHearts( GameData.playerHealth, GameData.playerMaxHealth);

        StartCoroutine(FadeButtons( ));
        // Exactly one score text is visible. Cows win over pumpkins, and otherwise the money score
        // shows.
        if ( GameData.CanSpawnCows)
        {
            cowScore.gameObject.SetActive(true);
            scoreTxt.gameObject.SetActive(false);
            pumpkinScore.gameObject.SetActive(false);
        }
    else if ( GameData.CanSpawnPumpkins)
        {
            cowScore.gameObject.SetActive(false);
            scoreTxt.gameObject.SetActive(false);
            pumpkinScore.gameObject.SetActive(true);
        }
    else
        {
            cowScore.gameObject.SetActive(false);
            scoreTxt.gameObject.SetActive(true);
            pumpkinScore.gameObject.SetActive(false);
        }
    }

    IEnumerator FadeButtons( ) {
        float time = 0;
        Color C = leftBtnSprite.color;
        // Alpha falls linearly with elapsed time, about 0.017 per frame at 60 fps. The last step
        // can push 1 - time below zero, so alpha is set to exactly 0 after the loop.
        while( time < 1f) {
            time += Time.deltaTime;

            C.a = 1f - time;
            leftBtnSprite.color  = C;
            rightBtnSprite.color = C;

            yield return new WaitForEndOfFrame();
        }

        C.a                   = 0f;
        leftBtnSprite .color  = C;
        rightBtnSprite.color  = C;
    }


    public override void MyEnable()
    {
        base.MyEnable();

        // Resets the rolled-up score and all three texts each time the HUD is enabled.
        displayScore = 0;
        scoreTxt.text = "$0";
        cowScore.text = "0";
        pumpkinScore.text = "0";
    }

    public override void MyUpdate()
    {
        if (tutorialTime > 0) {
            tutorialTime -= Time.deltaTime;

            if ( tutorialTime <= 0)
                tapText.SetActive( true);
        }

        // Gameplay advances before any GameData read below, so the widgets show this frame's
        // values.
        gameController.MyUpdate(true);

        // Once two seconds have passed after death, the score is added as progress to the points
        // achievement, the game-over menu is shown, coins are saved and the timer is reset.
        if ( GameData.playerHealth <= 0) {
            deathTime += Time.deltaTime;
            if ( deathTime > 2f) {
                Debug.Log("HUD:: About to Post achievement");
                AVAchievementManager.Instance.AddProgressToAchievements(AVAchievementID.AchievementType.GetPoints, GameData.score);
                Debug.Log("HUD:: Posted Achievement");
                MenuManager.Instance.ShowGameOverMenu();
                SaveData.SaveCoins();
                deathTime = 0f;
            }
        }

        // Visible stars equal threatLevel halved and truncated. For example, threatLevel 5 gives 2
        // stars, at indices 0 and 1.
        for(int i = 0; i < threatStars.Length; i++)
            threatStars[i].SetActive( i < (int)(GameData.threatLevel / 2f));

        pauseBtn.SetActive( GameData.playerHealth > 0);

        // Only the juice label that is active in the hierarchy is refreshed. When the left one is
        // active, the right one keeps its old text.
        if ( L_rampageJuiceAmountText.gameObject.activeInHierarchy)
            L_rampageJuiceAmountText.text = "x" + SaveData.RampageJuices;
        else
            R_rampageJuiceAmountText.text = "x" + SaveData.RampageJuices;

        rampageBtn.gameObject.SetActive( GameData.rampageValue >= GameData.rampageLimit);
        rampageBtn2.SetActive( GameData.rampageValue >= GameData.rampageLimit);
        rampageBtn2Left.SetActive( GameData.rampageValue >= GameData.rampageLimit);
        if ( GameData.rampageValue >= GameData.rampageLimit) {
            // |sin(3t)| pulses the icon between white and red about once every 1.05 seconds.
            float value = Mathf.Abs(Mathf.Sin(Time.time  * 3f));
            flashIcon.color = Color.Lerp( Color.white, Color.red, value);
            flashIconLeft.color = flashIcon.color;
        }
        else {
            flashIcon.color     = Color.white;
            flashIconLeft.color = flashIcon.color;
        }
        // RAMPAGE TUTORIALS


        if ( !inTutorial) {
            tapText.SetActive( false);

            // Tutorials are checked in priority order, and at most one opens per frame. Each one
            // sets its SaveData flag, so it shows only once. The building tutorial needs the gauge
            // above a tenth of the limit using integer division: a limit of 95 gives a threshold
            // of 9.
            if (GameData.destroyedBuilding && !SaveData.DestroyBuildingTutorial
                && GameData.rampageValue > GameData.rampageLimit / 10) {
                SaveData.DestroyBuildingTutorial = true;
                damageBuildingsTutorial.gameObject.SetActive(true);
                inTutorial = true;
                tutorialTime = 1f;
                tapText.SetActive(false);

                MenuManager.Instance.StopAnimations();
            } else
            if (GameData.rampageValue >= GameData.rampageLimit && !SaveData.RampageTutorial) {
                SaveData.RampageTutorial = true;
                rampageTutorial.gameObject.SetActive(true);
                inTutorial = true;

                MenuManager.Instance.StopAnimations();
                tutorialTime = 1f;
                tapText.SetActive(false);
            } else
            if (GameData.HitFromBehind && !SaveData.RearDamageTutorial) {
                SaveData.RearDamageTutorial = true;
                tutorialTime = 1f;
                rearDamageTutorial.gameObject.SetActive(true);
                inTutorial = true;
                MenuManager.Instance.StopAnimations();
            } else
            if (!SaveData.RampageJuiceTutorial && SaveData.RampageJuices > 0) {
                SaveData.RampageJuiceTutorial = true;
                tutorialTime = 1f;
                rampageJuiceTutorial.SetActive(true);
                inTutorial = true;

                MenuManager.Instance.StopAnimations();
                tapText.SetActive(false);
            }
        } else if ( rampageTutorial.gameObject.activeSelf && startRampage) {
            // Arming the rampage while its tutorial is open closes the tutorial and resumes the
            // animations.
            inTutorial = false;
            rampageTutorial.gameObject.SetActive(false);
            MenuManager.Instance.ResumeAniations();
        }

        heartHolder.SetHearts( GameData.playerHealth, GameData.playerMaxHealth);
        // The score rolls up toward the real value. A gap under 50 closes at once; a larger gap
        // moves by gap × deltaTime × 10. For example, a gap of 1000 at deltaTime 0.016 adds 160
        // that frame.
        if (displayScore < GameData.score) {
            int diff  = GameData.score - displayScore;
            if (diff < 50)
                displayScore += diff;
            else
                displayScore += (int)(diff * Time.deltaTime * 10f);

            scoreTxt.text = "$" + displayScore.ToString("N0");
        }
        // Cow and pumpkin texts are written every frame, whether or not they are visible.
        cowScore.text = GameData.cowScore.ToString("N0");
        pumpkinScore.text = GameData.pumpkinScore.ToString("N0");

        if ( GameData.inRampage) {
            // During a rampage the bar height follows the remaining fraction rampageTime /
            // rampageDuration. Multiplication binds first, so the sprite height is added unscaled
            // and the left sprite's height × pixelsPerUnit × ratio is added to it.
            float ratio = GameData.rampageTime / GameData.rampageDuration;
            rageRect.sizeDelta = new Vector2(rageRect.sizeDelta.x, rageBar.sprite.bounds.size.y + rageBarLeft.sprite.bounds.size.y * rageBar.sprite.pixelsPerUnit * ratio);
            rageRect2.sizeDelta = new Vector2(rageRect2.sizeDelta.x, rageBarLeft.sprite.bounds.size.y + rageBarLeft.sprite.bounds.size.y * rageBarLeft.sprite.pixelsPerUnit * ratio);
        }
        else {
            // Outside a rampage the fill ratio is clamped to 0..1, and the target height is the
            // sprite's pixel height × ratio. The height eases toward that target by deltaTime × 3
            // each frame: from 0 toward 200 at deltaTime 0.02 it moves 12. Both bars take the
            // right bar's eased height.
            float ratio = (float)GameData.rampageValue / GameData.rampageLimit;
            ratio = Mathf.Clamp(ratio,0f,1f);
            float sizeDelta = rageRect.sizeDelta.y;
            float lerp = Mathf.Lerp(sizeDelta,
            rageBar.sprite.bounds.size.y * rageBar.sprite.pixelsPerUnit * ratio, Time.deltaTime * 3f);
            rageRect.sizeDelta = new Vector2(rageRect.sizeDelta.x, lerp);
            rageRect2.sizeDelta = new Vector2(rageRect2.sizeDelta.x, lerp);
        }
    }

    public void EndTutorial( )
    {
        // Taps during the first second after a tutorial opens are ignored. After that, all four
        // tutorial panels are hidden together.
        if (tutorialTime <= 0) {
            inTutorial = false;

            if (rearDamageTutorial.gameObject.activeSelf)
            {
            }
            if (damageBuildingsTutorial.gameObject.activeSelf)
            {
            }

            rearDamageTutorial.gameObject.SetActive(false);
            rampageTutorial.gameObject.SetActive(false);
            damageBuildingsTutorial.gameObject.SetActive(false);
            rampageJuiceTutorial.SetActive(false);

            MenuManager.Instance.ResumeAniations();
        }
    }

    public void FillRampageClick(){
        // Spends one juice, but only outside a rampage and while alive. It closes the juice
        // tutorial if that is open, then sets rampageValue above the limit so that
        // RampageBtn_OnClick's full-gauge check passes and the rampage is armed.
        if (SaveData.RampageJuices > 0 && !GameData.inRampage && GameData.playerHealth > 0) {

            if ( rampageJuiceTutorial.activeInHierarchy) 
                EndTutorial();

            GameData.rampageValue = GameData.rampageLimit + 1;
            RampageBtn_OnClick();
            SaveData.RampageJuices--;
        }
    }

    public bool IsLeftDown( ) {
        // The on-screen flag is combined with the left arrow and A keys, so keyboard and touch
        // both steer.
        return leftDown || Input.GetKey(KeyCode.LeftArrow)  || Input.GetKey( KeyCode.A);
    }

    public bool IsRightDown( ) {
        return rightDown || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D);
    }

    public void LeftBtn_OnDown() {
        leftDown = true;
    }
    public void LeftBtn_OnUp( ) {
        leftDown = false;
    }

    public void RightBtn_OnDown() {
        rightDown = true;
    }
    public void RightBtn_OnUp() {
        rightDown = false;
    }
}
