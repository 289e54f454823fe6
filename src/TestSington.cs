using UnityEngine;

/// <summary>
/// Singleton test class; its instance comes from the base class.
/// </summary>
public class TestSington : SingletonMonoAuto<TestSington>
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Testsing()
    {
        // Logs a fixed marker to show the singleton was reached.
        Debug.Log("111");   
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
