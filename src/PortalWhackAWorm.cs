/*
 * A portal whose TargetScene always returns the fixed scene name WhackAWorm.
 */
using UnityEngine;

public class PortalWhackAWorm : Portal
{
    public override string TargetScene
    {
        get
        {
            return "WhackAWorm";
        }
    }
}
