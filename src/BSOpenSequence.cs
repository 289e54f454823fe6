/*
 * Scripts the bank-heist cutscenes with coroutines that move objects in local space over fixed
 * durations. StartSequence swings the camera into its play pose while the car drives in, turns
 * around and drops off three robber clones. GetawaySequence runs the robbers back the other way;
 * the last robber triggers the car driving off. PoliceArrival brings in two cop cars a moment
 * apart. Each loop adds deltaTime to t until it reaches 1, and the clamped Lerp and Slerp calls
 * land exactly on the end pose even when the last frame overshoots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BSOpenSequence : MonoBehaviour
{
    [SerializeField] Smack smack;
    [SerializeField] GameObject cam;
    [SerializeField] GameObject car;
    [SerializeField] GameObject robber;
    [SerializeField] GameObject cop1;
    [SerializeField] GameObject cop2;

    /// <summary>
    /// These are local coordinates relative to each object's parent. Robber clones share the
    /// template's parent, so the robber positions are in that parent's space.
    /// </summary>
    private Vector3 camPlayPos = new Vector3(-68.3f, -7.8f, 229.98f);
    private Vector3 camPlayRot = new Vector3(-12.244f, 126.3812f, 0f);

    private Vector3 camStartPos = new Vector3(-99.48f, 12.42f, 207.75f);
    private Vector3 camStartRot = new Vector3(11.78421f, 81.3f, 0f);

    private Vector3 carStartPos = new Vector3(-54.42f, -10.73f, 275.38f);
    private Vector3 carEndPos = new Vector3(-54.42f, -10.73f, 203f);

    private Vector3 carStartRot = Vector3.zero;
    private Vector3 carEndRot = new Vector3(0f, 180f, 0f);

    private Vector3 robberStartPos = new Vector3(-53.32f, -10.74f, 203.36f);
    private Vector3 robberEndPos = new Vector3(-47.35f, -8.85f, 203.36f);

    private Vector3 cop1StartPos = new Vector3(-59.12f, -10.74f, 276.37f);
    private Vector3 cop1EndPos = new Vector3(-59.12f, -10.74f, 208.8f);

    private Vector3 cop2StartPos = new Vector3(-39.3f, -10.85f, 296.21f);
    private Vector3 cop2EndPos = new Vector3(-51.26f, -10.85f, 211.27f);

    /// <summary>
    /// The drop-off and the getaway both spawn this many clones, and the getaway counts its last
    /// clone against this same value.
    /// </summary>
    private int maxRobbers = 3;

    public void StartSequence()
    {
        cam.transform.localPosition = camStartPos;
        cam.transform.localRotation = Quaternion.Euler(camStartRot);
        StartCoroutine(CameraSequence());
        StartCoroutine(CarSequence());
    }

    private IEnumerator CameraSequence()
    {
        BSAudio.PlayCow();
        yield return new WaitForSeconds(1f);
        // move cameraover 2 seconds
        float t = 0;
        float timeAllowed = 1;
        // t grows by deltaTime / 2 each frame, so the camera move takes about 2 s after the
        // initial 1 s wait.
        while (t < timeAllowed)
        {
            t += Time.deltaTime / 2;
            // Vector3.Slerp treats positions as directions from the parent's origin, so the camera
            // follows an arc rather than a straight line, with its length interpolated along the
            // way.
            cam.transform.localPosition = Vector3.Slerp(camStartPos, camPlayPos, t);
            cam.transform.localRotation = Quaternion.Euler(Vector3.Slerp(camStartRot, camPlayRot, t));
            yield return null;
        }
    }

    private IEnumerator CarSequence()
    {
        yield return new WaitForSeconds(0.5f);
        float t = 0;
        float timeAllowed = 1;
        while (t < timeAllowed)
        {
            t += Time.deltaTime;
            car.transform.localPosition = Vector3.Lerp(carStartPos, carEndPos, t);
            // The car turns only during the last quarter of the drive. At t = 0.75 the turn factor
            // is 0; at t = 1 it is (0.25) × 4 = 1, which gives the full 180°.
            if (t > timeAllowed * 0.75f)
            {
                car.transform.localRotation = Quaternion.Euler(Vector3.Lerp(carStartRot, carEndRot, (t - (timeAllowed * 0.75f)) * 4));
            }
            yield return null;
        }

        // The robbers spawn 0.3 s apart. Each one runs its own coroutine, so they overlap rather
        // than waiting on each other.
        for (int i = 0; i < maxRobbers; i++)
        {
            GameObject clone = Instantiate(robber, robber.transform.parent);
            StartCoroutine(RobberSequence(clone));
            yield return new WaitForSeconds(0.3f);
        }
    }

    private IEnumerator RobberSequence(GameObject clone)
    {
        clone.transform.localPosition = robberStartPos;
        clone.SetActive(true);

        float t = 0;
        float timeAllowed = 1;
        while (t < timeAllowed)
        {
            t += Time.deltaTime;
            // The robber slerps over about 1 s. It then screams and is destroyed, so no clone
            // outlives its walk.
            clone.transform.localPosition = Vector3.Slerp(robberStartPos, robberEndPos, t);
            yield return null;
        }

        BSAudio.PlayScream();

        Destroy(clone);
    }

    public void GetawaySequence()
    {
        StartCoroutine(CreateRobbers());
    }

    private IEnumerator CreateRobbers()
    {
        // Counting starts at 1 so that the final clone's index equals maxRobbers.
        // GetawayRobberSequence uses that to start the car.
        for (int i = 1; i <= maxRobbers; i++)
        {
            GameObject clone = Instantiate(robber, robber.transform.parent);
            StartCoroutine(GetawayRobberSequence(clone, i));
            yield return new WaitForSeconds(0.3f);
        }
    }

    private IEnumerator GetawayRobberSequence(GameObject clone, int index)
    {
        clone.transform.localPosition = robberEndPos;

        Vector3 locRot = clone.transform.localRotation.eulerAngles;
        // The clone is turned 180° about Y relative to the template's rotation, so it faces back
        // along the reversed path.
        clone.transform.localRotation = Quaternion.Euler(new Vector3(locRot.x, locRot.y + 180, locRot.z));

        clone.SetActive(true);

        float t = 0;
        float timeAllowed = 1;
        while (t < timeAllowed)
        {
            t += Time.deltaTime;
            clone.transform.localPosition = Vector3.Slerp(robberEndPos, robberStartPos, t);
            yield return null;
        }

        Destroy(clone);

        // The car leaves once the last-spawned robber finishes. Because every walk takes the same
        // 1 s and spawns are staggered, that robber is also the last to arrive.
        if (index == maxRobbers)
        {
            StartCoroutine(GetawayCarSequence());
        }
    }

    private IEnumerator GetawayCarSequence()
    {
        yield return new WaitForSeconds(0.5f);
        float t = 0;
        float timeAllowed = 1;
        while (t < timeAllowed)
        {
            t += Time.deltaTime;
            // The car drives back along the reverse of its arrival path without rotating. It keeps
            // whatever rotation the arrival left it with.
            car.transform.localPosition = Vector3.Lerp(carEndPos, carStartPos, t);
            yield return null;
        }
    }

    public void PoliceArrival()
    {
        StartCoroutine(StartArrival());
    }

    private IEnumerator StartArrival()
    {
        // The second cop car starts 0.1 s after the first, and both take about 1 s to arrive.
        StartCoroutine(PoliceMove(cop1, cop1StartPos, cop1EndPos));
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(PoliceMove(cop2, cop2StartPos, cop2EndPos));
    }

    private IEnumerator PoliceMove(GameObject copCar, Vector3 s, Vector3 e)
    {
        float t = 0;
        float timeAllowed = 1;
        while (t < timeAllowed)
        {
            t += Time.deltaTime;
            copCar.transform.localPosition = Vector3.Lerp(s, e, t);
            yield return null;
        }
    }
}
