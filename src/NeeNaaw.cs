using UnityEngine;

/// <summary>
/// Attaching it gives a component with no behavior, since both methods are empty.
/// </summary>
public class NeeNaaw : MonoBehaviour {

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

}
