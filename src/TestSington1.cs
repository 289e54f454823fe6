using UnityEngine;

public class TestSington1 : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Uses the singleton on Start only to check that GetInstance returns a working instance.
        TestSington.GetInstance().Testsing();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
