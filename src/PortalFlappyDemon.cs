/*
 * A portal whose TargetScene always returns the fixed scene name FlappyDemon.
 */
using UnityEngine;

public class PortalFlappyDemon : Portal
{
    public override string TargetScene
    {
        get
        {
            return "FlappyDemon";
        }
    }
}
