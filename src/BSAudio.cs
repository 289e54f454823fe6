using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound player reached through static methods. One-shots use the main AudioSource, alarm bells
/// loop on a second source and the siren ramps up on a third.
/// </summary>
public class BSAudio : MonoBehaviour
{

	public static BSAudio Manager;

	AudioSource source;

	AudioSource alarmSource;

	AudioSource sirenSource;

	[SerializeField]
	private AudioClip smallExplosion = default;
	[SerializeField]
	private AudioClip bigExplosion = default;
	[SerializeField]
	private AudioClip coin = default;

	[SerializeField]
	private AudioClip cow = default;

	[SerializeField]
	private AudioClip siren = default;

	[SerializeField]
	private AudioClip hit = default;

	[SerializeField]
	private AudioClip alarmBells = default;

	[SerializeField]
	private AudioClip scream = default;

	private int screams = 0;

	// Use this for initialization
	void Awake()
	{
		// The static methods dereference Manager, so calling them before this Awake throws.
		Manager = this;

		source = GetComponent<AudioSource>();
		// Separate sources keep the looping alarm bells and the rising siren from replacing each
		// other's clip or turning the one-shots down.
		alarmSource = gameObject.AddComponent<AudioSource>();
		alarmSource.loop = true;
		sirenSource = gameObject.AddComponent<AudioSource>();
	}

	void Start()
	{

	}

	public static void PlaySmallExplosion()
	{
		Manager.source.PlayOneShot(Manager.smallExplosion);
	}

	public static void PlayBigExplosion()
	{
		Manager.source.PlayOneShot(Manager.bigExplosion);
	}

	public static void PlayCoin()
	{
		Manager.source.PlayOneShot(Manager.coin);
	}

	public static void PlayCow()
	{
		Manager.source.PlayOneShot(Manager.cow);
	}

	public static void PlaySirens(float gameLength)
	{
		Manager.sirenSource.clip = Manager.siren;
		// The siren starts silent and ramps linearly to full volume over gameLength seconds. With
		// 60 s, volume is 0.5 at 30 s.
		Manager.sirenSource.volume = 0f;
		Manager.StartSirens(gameLength);
	}

	void StartSirens(float gameLength)
	{
		sirenSource.Play();
		StartCoroutine(PlaySirensInceasing(gameLength));
	}

	IEnumerator PlaySirensInceasing(float gamelength)
	{
		float t = 0;

		// When gamelength is 0 or less the loop never runs and the volume stays 0.
		while (t < gamelength)
		{
			t += Time.deltaTime;
			Manager.sirenSource.volume = t / gamelength;
			yield return null;
		}
	}

	public static void PlayHit()
	{
		Manager.source.PlayOneShot(Manager.hit);
	}

	public static void PlayAlarmBells()
	{
		Manager.alarmSource.clip = Manager.alarmBells;
		Manager.alarmSource.Play();
	}

	public static void PlayScream()
	{
		// screams is never reset, so the scream plays at most once per component lifetime.
		if (Manager.screams <= 0)
		{
			Manager.screams++;
			Manager.source.PlayOneShot(Manager.scream);
		}

	}
}
