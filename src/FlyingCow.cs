/*
 * Moves the object once, over one second, from a fixed start local position to a fixed end local
 * position, then stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingCow : MonoBehaviour
{
    Vector3 startPos;
    Vector3 endPos;

    void Start()
    {
        startPos = new Vector3(-46.01f, -13.9f, 201.58f);
        endPos = new Vector3(-72.91f, -4.65f, 221.17f);
        StartCoroutine(FlyingCowMove());
    }

    // Update is called once per frame
    void Update()
    {

    }

    private IEnumerator FlyingCowMove()
    {
        float t = 0;
        float timeAllowed = 1f;
        while (t < timeAllowed)
        {
            t += Time.deltaTime;
            // Slerp arcs around the parent's origin rather than moving in a straight line. The
            // ratio is clamped, so the last frame lands on endPos.
            transform.localPosition = Vector3.Slerp(startPos, endPos, t / timeAllowed);
            yield return null;
        }
    }
}
