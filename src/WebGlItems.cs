/*
 * When the component wakes, it deactivates every GameObject listed in the onWebGl array; the array
 * must have no null entries.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WebGlItems : MonoBehaviour
{
    public GameObject[] onWebGl;
    public GameObject[] onEverythingElse;

    private void Awake()
    {
        for (int i = 0; i < onWebGl.Length; i++)
        {
            onWebGl[i].SetActive(false);
        }
    }
}
