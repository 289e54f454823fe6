/*
 * Plays the serialized clip through the shared AudioManager when PlayClip is called.
 */
using UnityEngine;

public class PlayAudioOnAnim : MonoBehaviour
{
    [SerializeField]
    private AudioClip sound;
    public void PlayClip()
    {
        AudioManager.Instance.PlaySound(sound, false, 1);
    }
}
