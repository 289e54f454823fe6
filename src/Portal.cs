/*
 * A portal that the player enters by collision. The first hit reports it to the PortalManager
 * found at Start, hides its pointer and flags it to close the next time the object is enabled.
 * ResetPortal reopens it and clears the hit flag, while HidePortal closes it at once. TargetScene
 * names the scene the manager loads, and subclasses override it with a fixed name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Portal : MonoBehaviour
{
    private PortalManager portalManager;
    /// <summary>
    /// Only collisions from objects on the player layer count as entering the portal.
    /// </summary>
    private int collisionLayer = GameLayers.PLAYER_LAYER;
    /// <summary>
    /// Blocks repeat hits, so PortalHit is sent once until ResetPortal clears this flag.
    /// </summary>
    private bool beenHit;

    [SerializeField]
    private Animator portalPlaneAnim;

    [SerializeField]
    private MeshRenderer portalRenderTexture;

    [SerializeField]
    private Collider portalCollider;
    
    [SerializeField]
    private GameObject portalPointer;

    /// <summary>
    /// Set by HitPortal and consumed by OnEnable, so closing is put off until the object is enabled
    /// again.
    /// </summary>
    private bool shouldDisablePortal;

    public Color PortalColor;

    /// <summary>
    /// Stays empty unless a subclass sets it or overrides TargetScene.
    /// </summary>
    protected string targetScene = string.Empty;
    public virtual string TargetScene
    {
        get
        {
            return targetScene;
        }
        protected set
        {
            targetScene = value;
        }
    }

    // Use this for initialization
    void Start ()
    {
		// HitPortal calls into this reference, so a PortalManager must be found here.
		portalManager = FindObjectOfType<PortalManager>();

        HidePortal();
    }
	
    public void HitPortal()
    {
        if(!beenHit)
        {
            beenHit = true;
            portalManager.PortalHit(this);

            shouldDisablePortal = true;
            portalPointer.SetActive(false);
        }
    }

    void OnEnable()
    {
        if (shouldDisablePortal)
        {
            shouldDisablePortal = false;
            // Started by name so that the StopCoroutine("DisablePortal") call in ResetPortal can
            // cancel it.
            StartCoroutine("DisablePortal");
        }
    }

    private IEnumerator DisablePortal()
    {
        // Waits a quarter second after enabling before it hides the texture, plays the close
        // trigger and turns off the collider.
        yield return new WaitForSeconds(0.25f);

        if(portalRenderTexture != null)
            portalRenderTexture.enabled = false;

        portalPlaneAnim.SetTrigger("ClosePortal");
        portalCollider.enabled = false;

    }

    public void HidePortal()
    {
        if (portalRenderTexture != null)
            portalRenderTexture.enabled = false;

        portalPlaneAnim.SetTrigger("ClosePortal");
        portalCollider.enabled = false;
        portalPointer.SetActive(false);

    }

    public void ResetPortal()
    {
        //Stop any portals from disabling if we were in the middle of loading a scene
        StopCoroutine("DisablePortal");


        if (portalRenderTexture != null)
            portalRenderTexture.enabled = true;

        portalCollider.enabled = true;
        beenHit = false;

        portalPlaneAnim.SetTrigger("OpenPortal");
        portalPointer.SetActive(true);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions from any other layer are ignored.
        if(collision.gameObject.layer == collisionLayer)
        {
            HitPortal();
        }
    }
}
