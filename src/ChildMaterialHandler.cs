/*
 * Swaps this object's renderer material between a supplied dark material and the StartMaterial set
 * in the inspector.
 */
using UnityEngine;

public class ChildMaterialHandler : MonoBehaviour {

    public Material StartMaterial;

    public void SetToDestroyedMaterial(Material darkMaterial) {
        GetComponent<Renderer>().material = darkMaterial;
    }

    public void SetToStartMaterial() {
        GetComponent<Renderer>().material = StartMaterial;
    }
}
