using UnityEngine;

/// <summary>
/// One trail mark: it shrinks away over its life. MyUpdate returns false once the life is over;
/// Reset starts it again for reuse.
/// </summary>
public class TrailParticle : MonoBehaviour
{
    public float lifeTime = 2f;

    private float age;
    private Vector3 startScale = Vector3.one;

    void Awake()
    {
        startScale = transform.localScale;
    }

    public bool MyUpdate()
    {
        age += Time.deltaTime;
        transform.localScale = startScale * Mathf.Clamp01(1f - age / lifeTime);
        return age < lifeTime;
    }

    public void Reset()
    {
        age = 0;
        transform.localScale = startScale;
    }
}
