using UnityEngine;

/// <summary>
/// Billboard that turns the health bar toward the camera every frame.
/// </summary>
public class PlayerHealthBar : MonoBehaviour
{
	public GameObject gameCamera;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		this.transform.LookAt(gameCamera.transform.position);
	}
}
