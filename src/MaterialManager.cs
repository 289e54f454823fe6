/*
 * Swaps the main texture of each listed material between its normal and snow texture, and Awake
 * stores the latest awakened instance in Instance.
 */
using System;
using UnityEngine;

/// <summary>
/// Switches the world materials between their normal and snow textures.
/// </summary>
public class MaterialManager : MonoBehaviour
{
    [Serializable]
    public class SnowMaterial
    {
        public Material material;
        public Texture normal;
        public Texture snow;
    }

    public static MaterialManager Instance { get; private set; }

    public SnowMaterial[] materials;

    void Awake()
    {
        Instance = this;
    }

    public void EnableSnow()
    {
        foreach (SnowMaterial m in materials)
        {
            // This changes the Material object itself, so every renderer that shares it shows the
            // snow texture.
            m.material.mainTexture = m.snow;
        }
    }

    public void DisableSnow()
    {
        foreach (SnowMaterial m in materials)
        {
            m.material.mainTexture = m.normal;
        }
    }
}
