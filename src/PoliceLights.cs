/*
 * Hides every light at Start, then runs an endless coroutine that visits the lights in array
 * order. It grows each light from zero to twice its size and shrinks it back before moving on, so
 * only one light is lit at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoliceLights : MonoBehaviour
{
    
    [SerializeField]
    private GameObject[] Lights;

    [SerializeField]
    private float speed = 4;

    // Use this for initialization
    void Start ()
    {
		foreach (GameObject obj in Lights)
        {
            obj.transform.localScale = Vector3.zero;
        }

        StartCoroutine(Flashing());
	}

    private IEnumerator Flashing()
    {
        float t = 0;
        float timeAllowed = 1;
        while(true)
        {
            for (int i = 0; i < Lights.Length; i++)
            {
                t = 0;
                while (t < timeAllowed)
                {
                    // t advances by speed per second, so with speed 4 each grow or shrink lasts
                    // about 0.25 seconds. A last step past 1 does no harm because Vector3.Lerp
                    // clamps t.
                    t += Time.deltaTime * speed;
                    Lights[i].transform.localScale = Vector3.Lerp(Vector3.zero,Vector3.one * 2, t);
                    yield return null;
                }

                t = 0;
                while (t < timeAllowed)
                {
                    t += Time.deltaTime * speed;
                    Lights[i].transform.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.zero, t);
                    yield return null;
                }


            }
        }
    }
}
