using UnityEngine;

public class BillboardPlane : MonoBehaviour
{
		
	public Transform CameraTransform = null;
		
	public Transform m_Transform = null;

	public bool rotated = true;
	
	// Use this for initialization
	void Start ()
	{
		CameraTransform = Camera.main.transform;
		m_Transform = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// LookAt aims the z axis at the camera. The extra 90° turn is about x when rotated is
		// true, otherwise about z.
		m_Transform.LookAt (CameraTransform.position);
		if (rotated)
		{
			m_Transform.Rotate(90, 0, 0);
		}
		else
		{
			m_Transform.Rotate(0, 0, 90);
		}
	}
}
