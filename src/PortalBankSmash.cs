/*
 * A portal whose TargetScene always returns the fixed scene name BankSmash.
 */
using UnityEngine;

public class PortalBankSmash : Portal
{
    public override string TargetScene
    {
        get
        {
            return "BankSmash";
        }
    }
}
