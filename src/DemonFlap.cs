/*
 * Runs the flapping demon. Start subscribes to collision hits and to an animation event that calls
 * StartFlapping; nothing moves before that. Each frame above minY, the demon moves by fallSpeed,
 * tilts, loses speed to gravity and reads touches. At minY, KillDemon runs once. Taps add upward
 * speed until a hit, the ceiling or death stops them.
 */
using UnityEngine;
using UnityEngine.Events;

public class DemonFlap : MonoBehaviour {

    [SerializeField]
    private float fallPerSecond = 1;
    [SerializeField]
    private float velocityPerTap = 0.3f;
    [SerializeField]
    private float minY = -2.5f;
    [SerializeField]
    private float maxY = 12;

    private float fallSpeed;
    [SerializeField]
    private Transform demonTransform;

    [SerializeField]
    private DemonCollision demonCollision;

    private bool dead;
    [SerializeField]
    private Transform bodyToRotate;

    [SerializeField]
    private AnimationEventReceiver timerEvent;

    private bool canTap = true;

    private bool started = false;

    [SerializeField]
    private Animator demonAnimator;

    public UnityEvent DemonDead;
    public UnityEvent DemonHit;

    // Use this for initialization
    void Start () {
        demonCollision.HitDemon += HitDemon;
        timerEvent.AnimationEvent += StartFlapping;
    }

    public void StartFlapping()
    {
        started = true;
    }
	
	// Update is called once per frame
	void Update () {
        if (started)
        {


            if (demonTransform.position.y > minY)
            {
                // fallSpeed is units per sixtieth of a second: 0.3 moves 18 units per second.
                demonTransform.Translate(Vector3.up * fallSpeed * Time.deltaTime * 60f);
                // Tilt follows speed: fallSpeed 0.3 gives 50 degrees and -0.1 gives -30.
                bodyToRotate.localRotation = Quaternion.Euler(new Vector3(-10 + 200f *fallSpeed, 0, 0));
                fallSpeed = fallSpeed - Time.deltaTime * fallPerSecond;
                if (demonTransform.position.y >= maxY)
                {
                    // Nothing shown sets canTap back to true, so after reaching maxY the demon can
                    // only fall to minY and die.
                    canTap = false;
                }
                CheckTouch();
            }
            else if (demonTransform.position.y <= minY && !dead)
            {
                KillDemon();
                // HitDemon runs here only if taps were still allowed. After a collision hit or the
                // ceiling, canTap is already false, so no second hit is raised.
                if (canTap)
                {
                    HitDemon();
                }
            }
        }
    }

    private void CheckTouch()
    {
        if (canTap)
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        Debug.Log("TAP");
                        Tap();
                    }

                }
            }
        }
    }

    /// <summary>
    /// Checks only dead, not canTap; the canTap gate is applied in CheckTouch. A downward speed is
    /// replaced rather than added to: -0.5 becomes 0.3, while 0.1 becomes 0.4.
    /// </summary>
    public void Tap()
    {
        if (!dead)
        {
            AudioManager.Instance.PlaySound(AudioManager.Instance.flap);
            if (fallSpeed < 0)
            {
                fallSpeed = velocityPerTap;
            }
            else
            {
                fallSpeed += velocityPerTap;
            }
        }
    }

    /// <summary>
    /// Stops the animator and taps but not the falling motion, so Update still carries the demon
    /// down to minY.
    /// </summary>
    private void HitDemon()
    {
        demonAnimator.enabled = false;
        canTap = false;

        if(DemonHit != null)
        {
            DemonHit.Invoke();
        }

        AudioManager.Instance.PlaySound(AudioManager.Instance.painSound);
    }

    private void KillDemon()
    {
        // Setting dead stops Tap and keeps the floor branch from calling KillDemon again.
        dead = true;
        if(DemonDead != null)
        {
            DemonDead.Invoke();
        }
    }
}
