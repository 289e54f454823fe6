/*
 * Plays a one-shot intro cutscene when StartSequence is called. The camera, worm and worm hole are
 * first reset to fixed start values. After one second an explosion appears and the start house is
 * hidden. The worm then rises out of a growing hole and sinks back, while a second coroutine
 * running alongside it sweeps the camera from a low, angled view to a top-down one. Only
 * CameraSequence moves the camera, and only Sequence moves the worm and hole, so the two
 * coroutines never write to the same transform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OpenSequence : MonoBehaviour
{
    [SerializeField]
    private GameObject cam;

    [SerializeField]
    private GameObject wormHole;

    [SerializeField]
    private GameObject startHouse;

    [SerializeField]
    private GameObject explosion;

    [SerializeField]
    private GameObject worm;

    /// <summary>
    /// End pose of the camera sweep; an X rotation of 90 points the camera straight down.
    /// </summary>
    private Vector3 camPlayPos = new Vector3(-92.7f, 161.8f, 317.8f);
    private Vector3 camPlayRot = new Vector3(90f, 0f, 0);

    private Vector3 camStartPos = new Vector3(-84.21f, 9.85f, 309.41f);
    private Vector3 camStartRot = new Vector3(38.6f, 73.45f, 1f);

    /// <summary>
    /// The worm changes only on Y, from 70 units below to 0, so it rises straight up and later
    /// sinks back along the same line.
    /// </summary>
    private Vector3 wormStartPos = new Vector3(-51.96f, -70f, 317.79f);
    private Vector3 wormBreachedPos = new Vector3(-51.96f, 0f, 317.79f);


	void Start ()
    {
		
	}
	
	void Update ()
    {
		
	}

    public void StartSequence()
    {
        StartCoroutine(Sequence());
    }

    private IEnumerator Sequence()
    {
        cam.transform.localPosition = camStartPos;
        cam.transform.localRotation = Quaternion.Euler(camStartRot);

        wormHole.transform.localScale = Vector3.zero;
        worm.transform.localPosition = wormStartPos;

        yield return new WaitForSeconds(1f);

        explosion.SetActive(true);
        WAWAudio.PlayExplosion();
        // Waiting to the end of the frame lets the explosion render at least once before the house
        // disappears.
        yield return new WaitForEndOfFrame();
        startHouse.SetActive(false);

        // This is started without a yield, so the camera sweep runs alongside the worm rise: it
        // waits 0.2 s and then takes about 2 s.
        StartCoroutine(CameraSequence());

        float t = 0;
        float timeAllowed = 1f;
        WAWAudio.PlayWorm();
        while(t < timeAllowed)
        {
            // Scaling deltaTime by 1.5 makes the rise take about 0.67 s. Lerp clamps t to 1, so
            // the last step, which overshoots, lands exactly on the end pose.
            t += Time.deltaTime * 1.5f;
            worm.transform.localPosition = Vector3.Lerp(wormStartPos, wormBreachedPos, t);
            wormHole.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, t); 

            yield return null;
        }

        yield return new WaitForSeconds(0.2f);

        // The worm sinks back at the same speed, but the hole keeps its full scale.
        t = 0;
        while (t < timeAllowed)
        {
            t += Time.deltaTime * 1.5f;
            worm.transform.localPosition = Vector3.Lerp(wormBreachedPos, wormStartPos, t);

            yield return null;
        }

    }

    private IEnumerator CameraSequence()
    {
        yield return new WaitForSeconds(0.2f);

        float t = 0;
        float timeAllowed = 1f;
        while (t < timeAllowed)
        {
            // Dividing by 2 stretches the sweep to about 2 seconds.
            t += Time.deltaTime / 2f;
            cam.transform.localPosition = Vector3.Lerp(camStartPos, camPlayPos, t);
            // The Euler angles are lerped component by component: X goes from 38.6 to 90 and Y
            // from 73.45 to 0.
            cam.transform.localRotation = Quaternion.Euler(Vector3.Lerp(camStartRot, camPlayRot, t));

            yield return null;
        }
    }


}
