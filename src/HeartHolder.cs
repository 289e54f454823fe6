using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One heart per point of max health; each heart is filled as far as the health reaches it.
/// </summary>
public class HeartHolder : MonoBehaviour
{
    public Image[] hearts;

    public void SetHearts(float health, float maxHealth)
    {
        for (int i = 0; i < hearts.Length; i++)
        {
            hearts[i].gameObject.SetActive(i < Mathf.CeilToInt(maxHealth));
            hearts[i].fillAmount = Mathf.Clamp(health - i, 0f, 1f);
        }
    }
}
