/*
 * A float stored as an asset, so every object that references it shares one value.
 */
using UnityEngine;

[CreateAssetMenu]
public class FloatVariable : ScriptableObject
{
    public float Value;
}
