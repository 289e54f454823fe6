/*
 * Every frame, in edit mode too, writes local x and y into the material's _offset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVScroll : MonoBehaviour
{
    public Material material;

    private void Update()
    {
        material.SetVector("_offset", new Vector4(transform.localPosition.x, transform.localPosition.y, 0f, 0f));
    }
}
