using UnityEngine;

/// <summary>
/// As Singleton: the one T in the scene, or a new GameObject holding a T when there is none.
/// </summary>
public class SingletonMonoAuto<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T GetInstance()
    {
        return Singleton<T>.Instance;
    }
}
