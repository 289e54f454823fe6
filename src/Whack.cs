using System;
using UnityEngine;

/// <summary>
/// The Whack-A-Worm game, the sibling of Smack. After the countdown's animation event, worms pop
/// up from the holes one at a time and stay up for showTime. Tapping a shown worm whacks it
/// (every coinEvery-th whack also gives a coin); a tap on an empty hole or a worm left up too long
/// ends the game.
/// </summary>
public class Whack : MonoBehaviour
{
    public Action Whacked;
    public Action Coin;
    public Action Death;

    [HideInInspector]
    public bool playing = false;

    [SerializeField]
    AnimationEventReceiver timerEvent = null;
    [SerializeField]
    GameObject[] worms = null;
    [SerializeField]
    float showTime = 1.5f;
    [SerializeField]
    float popInterval = 1f;
    [SerializeField]
    int coinEvery = 5;

    float[] hideAt;
    float nextPop;
    int whacks;
    bool dead;

    void Start()
    {
        hideAt = new float[worms.Length];
        foreach (GameObject worm in worms)
        {
            worm.SetActive(false);
        }
        // Nothing pops up and taps are ignored until the timer animation fires this event.
        timerEvent.AnimationEvent += Play;
    }

    void Play()
    {
        playing = true;
        nextPop = 0;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }

        for (int i = 0; i < worms.Length; i++)
        {
            if (worms[i].activeSelf && Time.time >= hideAt[i])
            {
                worms[i].SetActive(false);
                Die();
                return;
            }
        }

        nextPop -= Time.deltaTime;
        if (nextPop <= 0)
        {
            nextPop = popInterval;
            int hole = UnityEngine.Random.Range(0, worms.Length);
            if (!worms[hole].activeSelf)
            {
                worms[hole].SetActive(true);
                hideAt[hole] = Time.time + showTime;
            }
        }
    }

    public void Tap(int hole)
    {
        if (!playing)
        {
            return;
        }
        if (!worms[hole].activeSelf)
        {
            Die();
            return;
        }
        worms[hole].SetActive(false);
        whacks++;
        Whacked();
        if (whacks % coinEvery == 0)
        {
            Coin();
        }
    }

    void Die()
    {
        playing = false;
        if (!dead)
        {
            dead = true;
            Death();
        }
    }
}
