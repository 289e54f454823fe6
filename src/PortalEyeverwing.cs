/*
 * A portal whose TargetScene always returns the fixed scene name Eyeverwing.
 */
using UnityEngine;

public class PortalEyeverwing : Portal
{
    public override string TargetScene
    {
        get
        {
            return "Eyeverwing";
        }
    }
}
