/*
 * When enabled, applies a fixed scale to this object if the screen's height-to-width ratio is
 * below minRatio, and reports whether it did.
 */
using UnityEngine;

public class ScaleIfBelowScreenRatio : MonoBehaviour 
{
	public float minRatio;
	public float XScale;
	public float yScale;
	public float zScale = 1.0f;



	public bool CheckScale()
	{
		float screenRatio = (float)Screen.height / Screen.width;

		if(screenRatio < minRatio)
		{
			transform.localScale = new Vector3(XScale,yScale,zScale);
            return true;
		}
        return false;
	}

    void OnEnable()
    {
        CheckScale();
    }
}
