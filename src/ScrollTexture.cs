/*
 * Scrolls this renderer's main texture each frame, adding speed times frame time to UV offsets
 * that the remainder with 1 keeps wrapped.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour 
{
	[SerializeField] private float scrollSpeedX;
	[SerializeField] private float scrollSpeedY;
	
	private float offsetX;
	private float offsetY;

    public MeshRenderer meshRenderer;
	
	void Update () 
	{
		offsetX = (offsetX + Time.deltaTime * scrollSpeedX) % 1f;
		offsetY = (offsetY + Time.deltaTime * scrollSpeedY) % 1f;

        meshRenderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
	}
}
