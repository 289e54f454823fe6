/*
 * Plays one-shot sound effects for explosions, worms, coins and hits through a single AudioSource.
 * Awake stores the instance in the static Manager field, so the static Play methods work only
 * after an instance has awoken, and the instance that awoke most recently is the one they use.
 */
using UnityEngine;

public class WAWAudio : MonoBehaviour
{
    public static WAWAudio Manager;
    private AudioSource source;


    [SerializeField]
    private AudioClip explosion;

    [SerializeField]
    private AudioClip worm;

    [SerializeField]
    private AudioClip coin;

    [SerializeField]
    private AudioClip hit;

    void Awake()
    {
        Manager = this;
        source = GetComponent<AudioSource>();
    }
    void Start()
    {
    }
    public static void PlayExplosion()
    {
        Manager.source.PlayOneShot(Manager.explosion);
    }
    public static void PlayWorm()
    {
        Manager.source.PlayOneShot(Manager.worm);
    }
    public static void PlayCoin()
    {
        Manager.source.PlayOneShot(Manager.coin);
    }
    public static void PlayHitWorm()
    {
        Manager.source.PlayOneShot(Manager.hit);
    }
}
