/*
 * Deactivates its own GameObject whenever CloseOnClick is called.
 */
using UnityEngine;

public class PortalPopup : MonoBehaviour
{

    public void CloseOnClick()
    {
        gameObject.SetActive(false);
    }
}
