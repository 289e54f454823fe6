/*
 * Plays the show and hide states of the portal animator through triggers. It re-raises
 * OnPortalShown and OnPortalHidden calls as UnityEvents, so listeners assigned in the Inspector
 * can react.
 */
using UnityEngine;
using UnityEngine.Events;

public class PortalTransition : MonoBehaviour
{

    [SerializeField]
    private Animator portalAnimator;

    public UnityEvent PortalHidden;
    public UnityEvent PortalShown;

    /// <summary>
    /// These names must match trigger parameters on the animator.
    /// </summary>
    private string showPortalTrigger = "PortalShow";
    private string hidePortalTrigger = "PortalHide";

    public void ShowPortal()
    {
        portalAnimator.SetTrigger(showPortalTrigger);
    }

    public void HidePortal()
    {
        portalAnimator.SetTrigger(hidePortalTrigger);
    }

    public void OnPortalHidden()
    {
        if(PortalHidden != null)
        {
            PortalHidden.Invoke();
        }
    }

    public void OnPortalShown()
    {
        if(PortalShown != null)
        {
            PortalShown.Invoke();
        }
    }

}
