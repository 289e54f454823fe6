/*
 * Gives the portal camera a new render texture with a 24 bit depth buffer and makes that texture
 * the material's main texture.
 */
using UnityEngine;

public class PortalTextureSetup : MonoBehaviour
{
    [SerializeField]
    private Camera portalCamera;

    [SerializeField]
    private Material portalCameraMat;
   
    // Use this for initialization
    void Start ()
    {
        // Any texture already assigned is released first, which frees its GPU memory before it is
        // replaced.
        if(portalCamera.targetTexture != null)
        {
            portalCamera.targetTexture.Release();
        }

        // Half the screen resolution, so a 1920 by 1080 screen gives a 960 by 540 texture.
        portalCamera.targetTexture = new RenderTexture(Screen.width / 2, Screen.height / 2, 24);
        portalCameraMat.mainTexture = portalCamera.targetTexture;

	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
