using UnityEngine;

/// <summary>
/// The title screen's overlay. Its text shows whenever it is enabled and is removed when a run
/// starts.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    public GameObject text;

    void OnEnable()
    {
        text.SetActive(true);
    }

    public void RemoveText()
    {
        text.SetActive(false);
    }
}
