/*
 * Animates a spinning cube with a trail of small cubes. The small cubes rise, spin and shrink,
 * then jump back to the base after passing maxHeight. With destroyOnLanding set, the whole object
 * also moves down and back and destroys itself once its y reaches 0.
 */
using UnityEngine;

public class DemonFire : MonoBehaviour {
    
    public GameObject mainCube;
    public GameObject[] smallCubes;


    public float speed = 100f;
    public float maxHeight = 10;
    public float ySpeed = 3;

    


    // Use this for initialization
    void Start () {
        mainCube.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        for(int i = 0; i < smallCubes.Length; i ++)
        {
            // Spreads the trail out from the first frame. With 4 cubes and maxHeight 10, part is
            // 0, 0.25, 0.5 and 0.75, giving heights 10, 7.5, 5 and 2.5 and the same values as
            // scales.
            float part = (float)i / smallCubes.Length;
            smallCubes[i].transform.localPosition = new Vector3(0, maxHeight * (1 - part), 0);
            smallCubes[i].transform.localScale = new Vector3(part, part, part);
        }
    }

    public bool destroyOnLanding;

    void Update () {
        float calSpeed = Time.deltaTime * speed;
        mainCube.transform.Rotate(calSpeed, calSpeed, calSpeed);

        for(int i = 0; i < smallCubes.Length; i ++)
        {
            smallCubes[i].transform.Translate(new Vector3(0, Time.deltaTime * ySpeed, 0), Space.World);
            smallCubes[i].transform.Rotate(calSpeed, calSpeed, calSpeed);
            // Scale falls linearly from 0.7 at the base to 0 at maxHeight; a cube at y 5 with
            // maxHeight 10 gets 0.35.
            float newScale = 0.7f * (1 - (smallCubes[i].transform.localPosition.y / maxHeight));
            smallCubes[i].transform.localScale = new Vector3(newScale, newScale, newScale);

            if(smallCubes[i].transform.localPosition.y > maxHeight)
            {
                smallCubes[i].transform.localPosition = Vector3.zero;
                // This reset scale of 1 lasts only until the next frame, when the line above
                // recomputes it from height.
                smallCubes[i].transform.localScale = Vector3.one;
                smallCubes[i].transform.localRotation = Quaternion.Euler(Vector3.zero);
            }
        }

        if (destroyOnLanding)
        {
            // Moves 40 units down and 15 back per second along this object's own axes.
            transform.Translate(new Vector3(0, -Time.deltaTime * 40, -Time.deltaTime * 15), Space.Self);

            if(transform.position.y <= 0)
            {
                Destroy(this.gameObject);
            }
        }
	}
}
