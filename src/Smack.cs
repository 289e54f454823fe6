/*
 * Runs a timed bank-smashing minigame. Start waits for a timer animation event before calling
 * Play, and until then Update and Tap do nothing. While playing, Update counts the time down, and
 * each Tap adds destruction, spawns smoke and, at set destruction totals, raises Coin and sets off
 * small explosions. The game ends one of two ways: time runs out, or the total reaches 100, which
 * starts the BankExplosion sequence. Both endings raise Death, and the shared playing and
 * gameComplete flags stop the countdown and ignore further taps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Smack : MonoBehaviour
{
    public Action<int> Smacked;
    public Action Death;
    public Action<int> Coin;

    [HideInInspector]
    public bool playing = false;

    [SerializeField]
    BSOpenSequence openSequence = null;
    [SerializeField]
    AnimationEventReceiver timerEvent = null;
    [SerializeField]
    Text timerText = null;
    [SerializeField]
    Text gameOverText = null;
    [SerializeField]
    Image coinImage = null;
    [SerializeField]
    Image coinScoreImage = null;
    [SerializeField]
    GameObject bank = null;
    [SerializeField]
    GameObject explosion = null;
    [SerializeField]
    GameObject cow = null;
    [SerializeField]
    GameObject[] miniExplosions = null;
    [SerializeField]
    GameObject[] smoke = null;

    int timelimit = 15;
    float timeLeft;
    bool changingColor = false;

    [HideInInspector]
    public bool gameComplete = false;

    int destructionSteps = 1;
    [HideInInspector]
    public int destructionAmount = 0;

    void Start()
    {
        timeLeft = timelimit;

        // Subscribing here means the countdown and tapping only begin once the timer animation
        // reaches its event.
        timerEvent.AnimationEvent += Play;

        openSequence.StartSequence();
    }

    void Play()
    {
        playing = true;

        BSAudio.PlayAlarmBells();
        // The sirens are given the full time limit, so they last as long as the countdown.
        BSAudio.PlaySirens(timelimit);
    }

    void Update()
    {
        if (playing && !gameComplete)
        {
            if (timeLeft > 0)
            {
                timeLeft -= Time.deltaTime;

                // Rounding up keeps the display from reading 0 early; with 4.2 seconds left it
                // shows 5.
                timerText.text = "警察到达剩余: " + Mathf.CeilToInt(timeLeft);

                if (timeLeft <= 5)
                {
                    // The flag makes sure the blinking coroutine starts only once, not on every
                    // frame under five seconds.
                    if (!changingColor)
                    {
                        changingColor = true;
                        StartCoroutine("ChangeColor");
                    }
                }
                else
                {
                    timerText.color = timeLeft > 5 ? Color.white : Color.red;
                }
            }
            else
            {
                // Clearing playing makes this branch run a single time, so Death is raised once
                // when time expires.
                playing = false;
                timerText.text = "警察到达剩余: 0";
                openSequence.PoliceArrival();
                gameOverText.text = "游戏结束";
                Death();
            }
        }
    }

    public void Tap()
    {
        if (playing)
        {
            destructionAmount += destructionSteps;
            Smacked(destructionSteps);

            // The integer overload excludes the upper bound and picks 0 to 9, so smoke needs at
            // least ten entries; each clone is parented beside the first one and destroys itself
            // when its particles stop.
            int rand = UnityEngine.Random.Range(0, 10);
            var particle = Instantiate(smoke[rand], smoke[0].transform.parent);
            var main = particle.GetComponent<ParticleSystem>().main;
            main.stopAction = ParticleSystemStopAction.Destroy;
            particle.SetActive(true);

            // Only exact totals match. Because each tap adds 1, every threshold is hit once: tap
            // 10 pays 1 coin and sets off mini explosion 0, and tap 100 pays 10 coins and ends the
            // game, which needs at least five mini explosions.
            switch (destructionAmount)
            {
                case 100:
                    gameComplete = true;
                    playing = false;
                    Coin(10);
                    openSequence.GetawaySequence();
                    gameOverText.text = "Bank Smashed";
                    StartCoroutine(BankExplosion());
                    break;
                case 70:
                    Coin(5);
                    PlaySmallExplosion(4);
                    break;
                case 50:
                    Coin(4);
                    PlaySmallExplosion(3);
                    break;
                case 30:
                    Coin(3);
                    PlaySmallExplosion(2);
                    break;
                case 20:
                    Coin(2);
                    PlaySmallExplosion(1);
                    break;
                case 10:
                    Coin(1);
                    PlaySmallExplosion(0);
                    break;
            }
        }
    }

    void PlaySmallExplosion(int index)
    {
        miniExplosions[index].SetActive(true);
        BSAudio.PlaySmallExplosion();
    }

    IEnumerator BankExplosion()
    {
        // With five mini explosions the sequence takes about 1 + 5 × 0.2 + 0.2 + 0.2 = 2.4 seconds
        // before Death is raised.
        yield return new WaitForSeconds(1);

        for (int i = 0; i < miniExplosions.Length; i++)
        {
            PlaySmallExplosion(i);
            yield return new WaitForSeconds(0.2f);
        }

        explosion.SetActive(true);
        BSAudio.PlayBigExplosion();

        yield return new WaitForSeconds(0.2f);
        cow.SetActive(true);
        BSAudio.PlayCow();

        bank.SetActive(false);

        yield return new WaitForSeconds(0.2f);

        Death();
    }

    IEnumerator ChangeColor()
    {
        // Switches between blue and red every half second for as long as the coroutine keeps
        // running.
        bool blue = true;

        while (true)
        {
            timerText.color = blue ? Color.blue : Color.red;
            blue = !blue;

            yield return new WaitForSeconds(0.5f);
        }
    }
}
