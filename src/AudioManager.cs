using UnityEngine;

/// <summary>
/// Plays the game's sounds. Game sounds start muted and MenuManager unmutes them a moment after
/// launch; a sound asked with overrideMute plays even while game sounds are muted. The player's
/// mute setting silences everything through AudioListener.volume.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get; private set; }

    public AudioSource source;
    public AudioSource overrideSource;

    public AudioClip beforeHatchSound;
    public AudioClip coinSound;
    public AudioClip cowSound;
    public AudioClip deathSound;
    public AudioClip eatSound;
    public AudioClip electricitySound;
    public AudioClip flap;
    public AudioClip newHatchSound;
    public AudioClip newspaperLandSound;
    public AudioClip newspaperSpinSound;
    public AudioClip painSound;
    public AudioClip penguinAttackSound;
    public AudioClip raptarBeamSound;
    public AudioClip uiClick;

    private bool gameSoundsMuted;

    void Awake()
    {
        Instance = this;
        AudioListener.volume = SaveData.Muted ? 0f : 1f;
        MuteAllGameSounds();
    }

    public void PlaySound(AudioClip clip, bool overrideMute = false, float volume = 1)
    {
        if (clip == null || SaveData.Muted)
        {
            return;
        }
        if (overrideMute)
        {
            overrideSource.PlayOneShot(clip, volume);
        }
        else if (!gameSoundsMuted)
        {
            source.PlayOneShot(clip, volume);
        }
    }

    /// <summary>
    /// Mutes every AudioSource in the game except those marked DontMute.
    /// </summary>
    public void MuteAllGameSounds()
    {
        SetGameSoundsMuted(true);
    }

    public void UnMuteAllGameSounds()
    {
        SetGameSoundsMuted(false);
    }

    private void SetGameSoundsMuted(bool muted)
    {
        gameSoundsMuted = muted;
        foreach (AudioSource s in FindObjectsOfType<AudioSource>())
        {
            if (s.GetComponent<DontMute>() == null)
            {
                s.mute = muted;
            }
        }
    }
}
