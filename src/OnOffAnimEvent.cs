using System;
using UnityEngine;

/// <summary>
/// Target of the meteor clip's last event: raises meteorAnimationFinished.
/// </summary>
public class OnOffAnimEvent : MonoBehaviour
{
    public Action meteorAnimationFinished;

    public void MeteorAnimationFinished()
    {
        if (meteorAnimationFinished != null)
        {
            meteorAnimationFinished();
        }
    }
}
