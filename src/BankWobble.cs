/*
 * Gives the object a short hop-and-squeeze each time the linked Smack raises Smacked. It rises 0.5
 * units while x and z squash to 0.96 over 0.1 s, then returns over another 0.1 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BankWobble : MonoBehaviour
{
	[SerializeField]
	private Smack smack = default;

	IEnumerator wobble;

	Vector3 startPos;
	Vector3 upPos;
	Vector3 squeezed;

	void Start()
	{
		startPos = transform.localPosition;
		upPos = new Vector3(startPos.x, startPos.y + 0.5f, startPos.z);
		squeezed = new Vector3(0.96f, 1f, 0.96f);
		smack.Smacked += Wobble;
	}

	void Update()
	{
	}

	void Wobble(int damage)
	{
		// A new hit stops the running wobble and restarts from the rest pose, so rapid hits snap
		// back instead of stacking offsets.
		if (wobble != null)
		{
			StopCoroutine(wobble);
			wobble = null;
		}
		wobble = Wob();
		StartCoroutine(wobble);


	}

	IEnumerator Wob()
	{
		float t = 0f;
		float timeAllowed = 0.1f;
		while (t < timeAllowed)
		{
			t += Time.deltaTime;
			// Scale is set outright, so at rest the object ends at unit scale whatever scale it
			// started with.
			transform.localScale = Vector3.Lerp(Vector3.one, squeezed, t / timeAllowed);

			transform.localPosition = Vector3.Lerp(startPos, upPos,  t / timeAllowed);
			yield return null;
		}

		t = 0f;
		while (t < timeAllowed)
		{
			t += Time.deltaTime;
			transform.localScale = Vector3.Lerp(squeezed, Vector3.one,  t / timeAllowed);

			transform.localPosition = Vector3.Lerp(upPos, startPos,  t / timeAllowed);
			yield return null;
		}
	}
}
