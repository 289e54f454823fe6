/*
 * Holds an inspector list of GameObjects and has no behaviour of its own.
 */
using UnityEngine;

public class DisableOnWeb : MonoBehaviour
{
    public GameObject[] disableOnWeb;
}
