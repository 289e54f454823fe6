/*
 * Each time the object is enabled, plays one clip chosen at random from clips.
 */
using UnityEngine;

public class RandomAudioClipOnAwake : MonoBehaviour 
{

    public AudioClip[] clips;
    public bool overrideMute;

    void OnEnable () 
	{
        AudioManager.Instance.PlaySound(clips[UnityEngine.Random.Range(0, clips.Length)], overrideMute);

    }
}
