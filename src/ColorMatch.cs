/*
 * Copies the target image's colour onto this image every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorMatch : MonoBehaviour {
    public Image me;
    public Image target;

    void Update()
    {
        me.color = target.color;
    }
}
