using System;
using UnityEngine;

/// <summary>
/// Target of an animation clip's event (the mini-games' countdown timer): raises AnimationEvent.
/// </summary>
public class AnimationEventReceiver : MonoBehaviour
{
    public Action AnimationEvent;

    public void OnAnimationEvent()
    {
        if (AnimationEvent != null)
        {
            AnimationEvent();
        }
    }
}
