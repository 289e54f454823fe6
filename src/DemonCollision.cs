/*
 * Turns trigger contacts into events: layer 23 raises HitDemon and layer 24 raises ScorePoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;


public class DemonCollision : MonoBehaviour
{
    public Action HitDemon;
    public Action ScorePoint;

    private int deathLayer = 23;
    private int scoreLayer = 24;

    /// <summary>
    /// Cleared when a point is scored and set again by ResetCanScore 0.5 seconds later. Any
    /// score-layer contacts in between are ignored, so one gate yields one point.
    /// </summary>
    private bool canScorePoint = true;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == deathLayer)
        {
            if (HitDemon != null)
            {
                HitDemon();
            }
        }
        else if (other.gameObject.layer == scoreLayer && canScorePoint)
        {
            canScorePoint = false;
            StartCoroutine(ResetCanScore());
            if (ScorePoint != null)
            {
                ScorePoint();
            }
        }
    }

    private IEnumerator ResetCanScore()
    {
        yield return new WaitForSeconds(0.5f);
        canScorePoint = true;
    }
}
